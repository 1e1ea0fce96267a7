/*
 * Hosts the annotation views and form-field views of one PDF page inside an absolute layout,
 * converting page-space model coordinates to view coordinates with
 * AnnotationConstants.PageSizeMultiplier and laying out many views at zoom-multiplied size with a
 * reduced Scale. AddAnnotation and AddFormWidget build the view type that matches each model and
 * place it. UpdateAnnotationView reacts to a named property change by restyling, redrawing or
 * re-laying out the matching view, mostly through UpdateAnnotationBounds. Drawing modes put a
 * temporary ink or shape canvas in Children, and each annotation that canvas finishes comes back
 * through AddAnnotation. Tap, double-tap, touch and long-press handlers send input to free-text
 * editing, sticky notes, combo and list box widgets and the parent PdfPageView, sharing
 * annotationMode, annotationCanvas, activeFreeText and the hover and press flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Graphics.Internals;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Extends the base annotation container with page-specific rules: its overrides report zoom
    /// state, edit permissions, minimum and maximum sizes and hit-testing back to the base
    /// selection, move, resize and erase logic. It also implements the long-press and double-tap
    /// listener interfaces, which the gesture system calls through OnLongPress and OnDoubleTap.
    /// </summary>
    internal class AnnotationContainerExt : AnnotationContainer, ILongPressGestureListener, IDoubleTapGestureListener
    {
        #region Fields

        /// <summary>
        /// Used to store the annotation mode.
        /// </summary>
        private AnnotationMode annotationMode;

        /// <summary>
        /// Used to store the page layout mode.
        /// </summary>
        private PageLayoutMode pageLayoutMode;
        
        /// <summary>
        /// Used to store the long pressed point.
        /// </summary>
        private Point longPressedPoint = Point.Zero;

        /// <summary>
        /// Flag to indicate whether the sticky note view is hovered.
        /// </summary>
        private bool stickyNoteHovered;

        /// <summary>
        /// Specifies whether the pdfpage view is pressed or not.
        /// </summary>
        private bool isPressed;
        
        /// <summary>
        /// Used to store the annotation canvas view.
        /// </summary>
        private AnnotationCanvas? annotationCanvas;

        /// <summary>
        /// Used to store the ViewportManager.
        /// </summary>
        private ViewportManager? viewportManager;

        #endregion

        #region Internal Events

        /// <summary>
        /// Occurs when the annotation canvas is tapped.
        /// </summary>
        internal event EventHandler<TapEventArgs>? Tapped;

        /// <summary>
        /// Raises when the screen is tapped to add signature.
        /// </summary>
        internal event EventHandler<TapEventArgs>? OnTapToAddSignature;

        /// <summary>
        /// Occurs when a pointer touches the drawable view.
        /// </summary>
        internal event EventHandler<PointerEventArgs>? Touched;

        #endregion

        #region Overrides

        /// <inheritdoc/>
        internal override bool IsZooming
        {
            // Only a container whose Parent is a PdfPageView can report a zoom in progress, and it
            // takes the value from that page's IsZoomStarted flag.
            get
            {
                if (Parent is PdfPageView pdfPageView)
                {
                    return pdfPageView.IsZoomStarted;
                }

                // A container with no parent, or one hosted by some other view, reports that no
                // zoom is in progress.
                return false;
            }
        }

        /// <inheritdoc/>
        internal override double PageSizeMultiplier
        {
            // Returns the shared constant, so this property and the many direct uses of
            // AnnotationConstants.PageSizeMultiplier in this class convert page units to view
            // units by the same factor.
            get => AnnotationConstants.PageSizeMultiplier;
        }

        /// <inheritdoc/>
        internal override bool CanMoveSelectedAnnotation
        {
            // Decides whether the base container may drag the selected annotation. With no
            // selected annotation view, or with Settings null, the property returns true.
            get
            {
                if (this.SelectedAnnotationView is IAnnotationView annotationView && annotationView.Annotation is Annotation annotation && this.Settings is not null)
                {
                    // With Settings present, highlight, strikeout, underline and squiggly markups
                    // can't be moved, whatever their edit permission.
                    if (annotation is HighlightAnnotation || annotation is StrikeOutAnnotation || annotation is UnderlineAnnotation || annotation is SquigglyAnnotation)
                    {
                        return false;
                    }
                    else if (this.Settings.CanEdit(annotation))
                    {
                        // A signature placed on a signature form field adds one more rule once
                        // CanEdit has allowed editing: it can move only when its field is not
                        // read-only.
                        if (annotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature && inkAnnotation.IsFormFieldSignature)
                        {
                            return !inkAnnotation.IsOnReadOnlySignatureField;
                        }
                        else if (annotation is StampAnnotation stampAnnotation && stampAnnotation.IsSignature && stampAnnotation.IsFormFieldSignature)
                        {
                            return !stampAnnotation.IsOnReadOnlySignatureField;
                        }

                        // CanEdit has already returned true on this path, so this returns true for
                        // any other editable annotation.
                        return this.Settings.CanEdit(annotation);
                    }
                    else
                    {
                        // The settings refuse editing for this annotation, so it stays where it
                        // is.
                        return false;
                    }
                }

                return true;
            }
        }

        /// <inheritdoc/>
        internal override bool CanResizeSelectedAnnotation
        {
            // Sticky notes are the only annotations that refuse resizing; every other type, and
            // the case with nothing selected, returns true.
            get
            {
                if (this.SelectedAnnotationView is IAnnotationView annotationView && annotationView.Annotation is Annotation annotation)
                {
                    if (annotation is StickyNoteAnnotation)
                    {
                        // Resizing is not allowed for the sticky notes.
                        return false;
                    }

                    return true;
                }

                return true;
            }
        }

        /// <inheritdoc/>
        internal override float ZoomFactor
        {
            get
            {
                // The shared zoom factor, narrowed to float; AddAnnotation uses its reciprocal as
                // the Scale of sticky notes.
                return (float)AnnotationConstants.ZoomFactor;
            }
        }

        /// <inheritdoc/>
        internal override Size AnnotationMaxSize
        {
            get
            {
                return AnnotationConstants.DefaultMaximumSize;
            }
        }

        /// <inheritdoc/>
        internal override Size AnnotationMinimumSize
        {
            // Chooses the smallest size a resize may reach for the selected annotation. The lookup
            // uses the same line-versus-arrow rule as AddAnnotation, so a line's limit matches the
            // shape type its view was built with.
            get
            {
                if (this.SelectedAnnotationView is IAnnotationView annotationView && annotationView.Annotation is Annotation annotation && this.Settings is not null)
                {
                    if (annotation is SquareAnnotation)
                    {
                        return this.Settings.Square.MinimumSize;
                    }

                    if (annotation is LineAnnotation lineAnnotation)
                    {
                        // A line with LineEndingStyle.None is a plain line; any other ending style
                        // takes the Arrow limits.
                        if (lineAnnotation.LineEndingStyle == LineEndingStyle.None)
                        {
                            return this.Settings.Line.MinimumSize;
                        }

                        return this.Settings.Arrow.MinimumSize;
                    }

                    if (annotation is CircleAnnotation)
                    {
                        return this.Settings.Circle.MinimumSize;
                    }

                    if (annotation is InkAnnotation)
                    {
                        return this.Settings.Ink.MinimumSize;
                    }

                    if (annotation is StampAnnotation)
                    {
                        return this.Settings.Stamp.MinimumSize;
                    }
                }

                // Reached with no selection, with Settings null, or for annotation types not
                // matched above, such as polygons, text markups, sticky notes and free text.
                return AnnotationConstants.DefaultMinimumSize;
            }
        }

        /// <inheritdoc/>
        internal override bool IsStylusMode
        {
            get
            {
                // True only when Settings exist and ink input is set to Stylus; with Settings null
                // the comparison yields false.
                return this.Settings?.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus;
            }
        }

        /// <summary>
        /// Get or set the index of the page to which the annotation container belongs.
        /// </summary>
        internal int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the page layout mode.
        /// </summary>
        internal PageLayoutMode PageLayoutMode
        {
            get
            {
                return this.pageLayoutMode;
            }

            set
            {
                // The guard means assigning the current value changes nothing, and the setter has
                // no other side effects either way.
                if (this.pageLayoutMode != value)
                {
                    this.pageLayoutMode = value;
                }
            }
        }

        /// <summary>
        /// Gets the annotation settings.
        /// </summary>
        internal AnnotationSettings? Settings { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the hyperlink click is handled.
        /// </summary>
        internal bool IsHyperlinkClickHandled { get; private set; }

        /// <summary>
        /// Gets the active free text annotation.
        /// </summary>
        internal InteractiveGraphicsView? activeFreeText = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationContainerExt"/> class.
        /// </summary>
        /// <param name="pageNumber">The index of the page to which the annotation container belongs.</param>
        /// <param name="settings">The annotation settings.</param>
        internal AnnotationContainerExt(int pageNumber, AnnotationSettings settings)
        {
            // The page index is written onto every annotation that the ink and shape canvases
            // finish on this container, before that annotation is added.
            this.PageNumber = pageNumber;
            // Settings is later passed to every annotation view and canvas this container creates,
            // and Unload sets it back to null.
            this.Settings = settings;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns the view port manager for the free text annotation.
        /// </summary>
        /// <param name="manager">The view port manager.</param>
        internal void AssignViewportManager(ViewportManager manager)
        {
            // Free-text annotation views need this manager; until it is assigned, AddAnnotation
            // creates no view for a FreeTextAnnotation.
            this.viewportManager = manager;
        }

        /// <summary>
        /// Get the form widget view that corresponds to the given form widget.
        /// </summary>
        /// <param name="formItem">The form widget.</param>
        /// <returns>The form widget view.</returns>
        private FormWidgetView? GetFormWidgetView(FormWidget formItem)
        {
            // Builds a view by the widget's field type. A radio button field gets a view only when
            // the widget itself is a RadioButtonWidget, and an unmatched field type returns null,
            // which AddFormWidget treats as nothing to add.
            FormWidgetView? view = null;

            if (formItem.Field is TextFormField)
            {
                view = new TextBoxWidgetView(formItem);
            }
            else if (formItem.Field is ComboBoxFormField)
            {
                view = new ComboBoxWidgetView(formItem);
            }
            else if (formItem.Field is RadioButtonFormField)
            {
                if (formItem is RadioButtonWidget radioButton)
                    view = new RadioButtonWidgetView(radioButton);
            }
            else if (formItem.Field is CheckboxFormField)
            {
                view = new CheckboxWidgetView(formItem);
            }
            else if (formItem.Field is ListBoxFormField)
            {
                view = new ListBoxWidgetView(formItem);
            }
            else if (formItem.Field is SignatureFormField)
            {
                view = new SignatureWidgetView(formItem);
            }
            else if (formItem.Field is ButtonFormField)
            {
                view = new ButtonItemView(formItem);
            }

            return view;
        }

        /// <summary>
        /// Create a new instance of <see cref="ComboBoxListView"/>.
        /// </summary>
        /// <param name="comboBoxWidgetView">The combobox widget view to be set as parent.</param>
        /// <param name="uiBounds">The uiBounds of the combo box.</param>
        /// <returns>A new instance of the <see cref="ComboBoxListView"/>.</returns>
        private ComboBoxListView AddComboBoxListView(ComboBoxWidgetView comboBoxWidgetView, Rect uiBounds)
        {
            // The new list view belongs to the combo box view and is positioned here, but the
            // caller must still add it to Children.
            ComboBoxListView view = new ComboBoxListView(comboBoxWidgetView);
            // Uses the same bounds rule that the tap handlers later use to hit-test the open list,
            // so placement and hit-testing agree.
            Rect bounds = this.GetComboBoxListViewBounds(comboBoxWidgetView.Widget.Field, uiBounds);
            AbsoluteLayout.SetLayoutBounds(view, bounds);
            return view;
        }

        /// <summary>
        /// Get the combo box list view height.
        /// </summary>
        /// <param name="comboBoxField">The corresponding combo box field.</param>
        /// <returns>The combo box list view height.</returns>
        private float GetComboBoxListViewHeight(ComboBoxFormField comboBoxField)
        {
            // Set the normal height option.
            float listViewHeight = comboBoxField.Items.Count() * 25;

            // The list is 25 units tall per item, capped at MaxComboBoxListViewHeight; for
            // example, 4 items give 100 unless the cap is lower, and a combo box with no items
            // gives 0.
            if (listViewHeight > FormConstants.MaxComboBoxListViewHeight)
            {
                listViewHeight = FormConstants.MaxComboBoxListViewHeight;
            }

            return listViewHeight;
        }

        /// <summary>
        /// Get the Combo box list view bounds.
        /// </summary>
        /// <param name="field">The corresponding field.</param>
        /// <param name="uiBounds">The uiBounds of combobox item.</param>
        /// <returns>The Combo box list view bounds.</returns>
        private Rect GetComboBoxListViewBounds(FormField field, Rect uiBounds)
        {
            // Fields that are not combo boxes get Rect.Zero, which contains no tap point in the
            // reset checks.
            var bounds = Rect.Zero;
            if (field is ComboBoxFormField comboBoxField)
            {
                float listViewHeight = this.GetComboBoxListViewHeight(comboBoxField);

                // The list opens directly under the combo box, with the same X and width and its
                // top at the box's bottom edge.
                bounds = new Rect(uiBounds.X, uiBounds.Y + uiBounds.Height, uiBounds.Width, listViewHeight);

                // The list flips above the box when the parent page has less than
                // MiniComboBoxListViewHeight left below the box and the list is at least that
                // tall. For example, with a page 800 high and a box bottom at 780, only 20 units
                // remain below, so if the minimum is above 20 the list's Y becomes the box's top
                // minus the list height.
                if (this.Parent is PdfPageView pageView)
                {
                    // Set the mini height option.
                    if (pageView.Height - (uiBounds.Y + uiBounds.Height) < FormConstants.MiniComboBoxListViewHeight && listViewHeight >= FormConstants.MiniComboBoxListViewHeight)
                    {
                        bounds = new Rect(uiBounds.X, uiBounds.Y - listViewHeight, uiBounds.Width, listViewHeight);
                    }
                }
            }

            return bounds;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Add form widget view.
        /// </summary>
        /// <param name="formWidget">form widget model.</param>
        internal void AddFormWidget(FormWidget formWidget)
        {
            // A widget whose field type has no view is skipped without error.
            FormWidgetView? formItemView = this.GetFormWidgetView(formWidget);
            if (formItemView != null)
            {
                // Page-space widget bounds are scaled by the multiplier; with a multiplier of 2, a
                // widget at (10, 20, 100, 15) is laid out at (20, 40, 200, 30).
                double scale = AnnotationConstants.PageSizeMultiplier;
                double left = formWidget.Bounds.X * scale;
                double top = formWidget.Bounds.Y * scale;
                double width = formWidget.Bounds.Width * scale;
                double height = formWidget.Bounds.Height * scale;

                var uiBounds = new Rect(left, top, width, height);

                if (formItemView is not null)
                {
                    // Changes to Children are posted through Dispatch so they run on the
                    // container's dispatcher, not on whatever thread called this method.
                    this.Dispatch(() =>
                    {
                        #region UIView

                        // The widget view goes in before its list view, so the list sits later in
                        // Children and is drawn above the widget.
                        this.Children.Add(formItemView);
                        AbsoluteLayout.SetLayoutBounds(formItemView, uiBounds);

                        #endregion
                        if (formItemView is ComboBoxWidgetView comboBoxWidgetView)
                        {
                            #region ComboBoxListView UI

                            //Sets the ComboBoxListView to ComboBoxFormField
                            var comboBoxListViewUi = this.AddComboBoxListView(comboBoxWidgetView, uiBounds);

                            // The dropdown is a sibling child, not nested inside the combo box
                            // view, so its stacking and edit state are handled separately by
                            // SetComboBoxListViewZIndex and ResetComboBoxFormFieldState.
                            this.Children.Add(comboBoxListViewUi);

                            #endregion
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Add annotation view to the uiView.
        /// </summary>
        /// <param name="annotation">The annotation to be added.</param>
        internal void AddAnnotation(Annotation annotation)
        {
            // The model type selects the view type, and annotation types not matched below leave
            // annotationView null, so nothing is added for them.
            InteractiveGraphicsView? annotationView = null;

            if (annotation is SquareAnnotation squareAnnotation)
            {
                annotationView = new SquareAnnotationView(squareAnnotation, this.Settings);
            }
            else if (annotation is CircleAnnotation circleAnnotation)
            {
                annotationView = new CircleAnnotationView(circleAnnotation, this.Settings);
            }
            else if (annotation is LineAnnotation lineAnnotation)
            {
                // A line with no ending style is drawn as a plain line; any other ending style is
                // drawn as an arrow.
                ShapeType shapeType = lineAnnotation.LineEndingStyle == LineEndingStyle.None ? ShapeType.Line : ShapeType.Arrow;
                annotationView = new LineAnnotationView(lineAnnotation, shapeType, this.Settings);
            }
            else if (annotation is PolylineAnnotation polyLineAnnotation)
            {
                annotationView = new PolylineAnnotationView(polyLineAnnotation, this.Settings);
            }
            else if (annotation is PolygonAnnotation polygonAnnotation)
            {
                annotationView = new PolygonAnnotationView(polygonAnnotation, this.Settings);
            }
            else if (annotation is InkAnnotation inkAnnotation)
            {
                annotationView = new InkAnnotationView(inkAnnotation, this.Settings);
            }
            else if (annotation is StampAnnotation stampAnnotation)
            {
                annotationView = new StampAnnotationView(stampAnnotation, this.Settings);
            }
            else if (annotation is HighlightAnnotation || annotation is StrikeOutAnnotation || annotation is UnderlineAnnotation || annotation is SquigglyAnnotation)
            {
                // All four text markup kinds share one view type, which draws each markup segment
                // as a child shape.
                annotationView = new TextMarkupAnnotationView(annotation, this.Settings);
            }
            else if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
            {
                annotationView = new StickyNoteAnnotationView(stickyNoteAnnotation, this.Settings);

                // Keeps the sticky note at the same size regardless of the zoom factor.
                annotationView.Scale = 1 / this.ZoomFactor;
            }
            else if (annotation is FreeTextAnnotation freeTextAnnotation)
            {
                // Any free text still in editing mode has its editor turned back into a label
                // before the new free-text view replaces it as the active one.
                if (this.activeFreeText is FreeTextView previousView)
                    this.DisableEditingMode(previousView);
                // Without a viewport manager or settings, no free-text view is built and
                // annotationView stays null.
                if (this.viewportManager is not null && this.Settings is not null)
                    annotationView = new FreeTextAnnotationView(freeTextAnnotation, this.Settings, this.viewportManager);
                // activeFreeText is overwritten even when no view was built, which clears the
                // previous active free text.
                this.activeFreeText = annotationView;
            }
            if (annotationView != null)
            {
                // The layout below turns page-space bounds into view bounds, padded by the
                // selection margin so the selection border fits around the drawn content.
                double factor = AnnotationConstants.PageSizeMultiplier;
                int selectionMargin = AnnotationConstants.SelectionBorderMargin;

                if (annotation != null)
                {
                    var aBounds = annotation.BoundingBox;
                    // Annotations with empty bounds are placed only when they are signature
                    // stamps; any other annotation with empty bounds gets no view.
                    if (!aBounds.IsEmpty)
                    {
                        double left, top, width, height;

                        if (annotation is HighlightAnnotation || annotation is StrikeOutAnnotation || annotation is UnderlineAnnotation || annotation is SquigglyAnnotation)
                        {
                            double annotationZoom = 1.0;
                            // Zoom factors at or below 1 are treated as 1, so views are never laid
                            // out smaller than their unzoomed size.
                            if (AnnotationConstants.ZoomFactor > 1)
                            {
                                annotationZoom = AnnotationConstants.ZoomFactor;
                            }

                            // The selection margin shrinks with zoom and is truncated to an
                            // integer, because the padded view is later scaled down by the same
                            // zoom; a margin of 10 at zoom 3 becomes 3.
                            selectionMargin = (int)(selectionMargin / annotationZoom);

                            // Traced with multiplier 1, zoom 2 and margin 10, which gives a margin
                            // of 5: bounds (100, 200, 50, 10) produce a left of 95, a top of 195,
                            // a width of (50 + 10) × 2 = 120 and a height of (10 + 10) × 2 = 40,
                            // with Scale set to 0.5.
                            left = (aBounds.X * factor) - selectionMargin;
                            top = (aBounds.Y * factor) - selectionMargin;

                            // annotationZoom is at least 1 here and the type was already matched
                            // as a text markup, so the view is laid out zoom-times larger and
                            // scaled back by the reciprocal.
                            if (annotationZoom >= 1 && (annotation as SquigglyAnnotation is not null || annotation is HighlightAnnotation || annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation))
                            {
                                annotationView.Scale = 1 / annotationZoom;
                                width = ((aBounds.Width * factor) + (2 * selectionMargin)) * annotationZoom;
                                height = ((aBounds.Height * factor) + (2 * selectionMargin)) * annotationZoom;
                            }
                            else
                            {
                                width = (aBounds.Width * factor) + (2 * selectionMargin);
                                height = (aBounds.Height * factor) + (2 * selectionMargin);
                            }
                        }
                        else
                        {
                            double shapeZoom = 1.0;
                            if (AnnotationConstants.ZoomFactor > 1)
                            {
                                shapeZoom = AnnotationConstants.ZoomFactor;
                            }

                            // The offset is half the border width in view units minus the
                            // selection margin, so the view grows around a thick border; for a
                            // border of 4, multiplier 1 and margin 10 it is -8. Annotations with
                            // no border width here, such as stamps and sticky notes, use the
                            // negated margin alone.
                            double differenceFactor = -selectionMargin;
                            if (annotation is InkAnnotation inkAnnotation)
                                differenceFactor = (inkAnnotation.BorderWidth / 2 * factor) - selectionMargin;
                            else if (annotation is ShapeAnnotation shapeAnnotation)
                                differenceFactor = (shapeAnnotation.BorderWidth / 2 * factor) - selectionMargin;
                            else if (annotation is FreeTextAnnotation freeTextAnnotation)
                                differenceFactor = (freeTextAnnotation.BorderWidth / 2 * factor) - selectionMargin;


                            // A negative offset moves the top-left corner out by its size on each
                            // axis, and subtracting twice the offset from the width and height
                            // grows them by the same amount on both sides.
                            left = (aBounds.X * factor) + differenceFactor;
                            top = (aBounds.Y * factor) + differenceFactor;

                            // Ink, ShapeAnnotation and free-text views are laid out zoom-times
                            // larger and scaled back down. For example, bounds (100, 200, 50, 30)
                            // with an offset of -8 at zoom 2 give (92, 192, 132, 92) with Scale
                            // 0.5.
                            if (shapeZoom >= 1 && (annotation is InkAnnotation || annotation is ShapeAnnotation || annotation is FreeTextAnnotation ))
                            {
                                annotationView.Scale = 1 / shapeZoom;
                                width = ((aBounds.Width * factor) - (2 * differenceFactor)) * shapeZoom;
                                height = ((aBounds.Height * factor) - (2 * differenceFactor)) * shapeZoom;
                            }
                            else
                            {
                                // Other types, such as stamps and sticky notes, keep their
                                // unzoomed size here; a sticky note already has its own Scale set
                                // above.
                                width = (aBounds.Width * factor) - (2 * differenceFactor);
                                height = (aBounds.Height * factor) - (2 * differenceFactor);
                            }
                        }

                        // These bounds are captured by the dispatched action below, and only that
                        // action adds the view.
                        var uiBounds = new Rect(left, top, width, height);

                        // The view is added through Dispatch, so the Hidden check further down can
                        // run before the view is in Children.
                        this.Dispatch(() =>
                        {
                            // While an annotation canvas is present, the annotation is inserted at the canvas index,
                            // so that the canvas stays above the added annotation.
                            if (this.annotationCanvas is not null
                            && this.Children.Contains(this.annotationCanvas))
                            {
                                // Inserting at the canvas index pushes the canvas one position up,
                                // and writing that index into ZOrder keeps the model's order in
                                // step with the view's position.
                                int index = this.Children.IndexOf(this.annotationCanvas);
                                annotation.ZOrder = index;
                                this.AddAnnotationView((View)annotationView, uiBounds, index);
                                // Quality preservation is applied on this path, which covers
                                // annotations inserted beneath an active drawing canvas.
                                ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);

                            }
                            else
                            {
                                // With no canvas present, the base container places the view by
                                // the annotation's stored ZOrder.
                                this.AddAnnotationView((View)annotationView, uiBounds, annotation.ZOrder);
                            }

                            // Selection is applied only after the view is in Children, because the
                            // base container works on the view it is given.
                            if (annotation.IsSelected)
                                this.Select(annotationView, true);
                        }
                        );
                    }
                    else
                    {
                        if (annotation is StampAnnotation stamp && stamp.IsSignature)
                        {
                            // For a signature without bounds, the view is measured and its bounds are derived from the stamp position.
                            this.Dispatch(() =>
                            {
                                // The base container turns the stamp's ZOrder into a child index
                                // before the view is inserted.
                                int index = base.GetChildIndex(annotation.ZOrder);
                                this.Children.Insert(index, annotationView);
                                // Measuring with infinite constraints returns the view's natural
                                // size, which is the only size a signature without bounds has.
                                var size = annotationView.Measure(double.PositiveInfinity, double.PositiveInfinity, MeasureFlags.None);
                                double left = stamp.Position.X * factor;
                                double top = stamp.Position.Y * factor;
                                double width = size.Request.Width;
                                double height = size.Request.Height;
                                // The view is centered on the stamp's position in view units; a
                                // position of (50, 60) with multiplier 2 and a measured size of 80
                                // × 40 gives (60, 100, 80, 40).
                                AbsoluteLayout.SetLayoutBounds(annotationView, new Rect(left - (width / 2), top - (height / 2), width, height));
                                // The model size is the measured size minus both margins,
                                // converted back to page units; with a margin of 10 the example
                                // above gives (80 − 20) / 2 = 30 by (40 − 20) / 2 = 10.
                                width = (size.Request.Width - (2 * selectionMargin)) / factor;
                                height = (size.Request.Height - (2 * selectionMargin)) / factor;
                                if (!stamp.IsFormFieldSignature)
                                {
                                    // A free signature gets model bounds centered on its position,
                                    // so the example gives a left of 50 − 15 = 35 and a top of 60
                                    // − 5 = 55.
                                    left = stamp.Position.X - (width / 2);
                                    top = stamp.Position.Y - (height / 2);
                                }
                                else
                                {
                                    // If the signature is a form signature field, we need to set the bounds at 0 so we can scale it.
                                    left = 0;
                                    top = 0;
                                }
                                // Writing the bounds back means later BoundingBox-driven updates
                                // such as UpdateAnnotationBounds work from real bounds for this
                                // stamp.
                                stamp.SetBounds(new RectF((float)left, (float)top, (float)width, (float)height));
                                if (annotation.IsSelected)
                                    this.Select(annotationView, true);
                            }
                            );
                        }
                    }

                    // Visibility is set at once on the view object, whether or not the dispatched
                    // action has added it yet.
                    if (annotation.Hidden)
                        annotationView.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Select an annotation in this annotation container.
        /// </summary>
        /// <param name="annotation">The annotation to be selected.</param>
        internal void SelectAnnotation(Annotation annotation)
        {
            // Does nothing when the annotation has no view in this container; the base Select call
            // gets false here, while AddAnnotation passes true.
            IAnnotationView? view = this.GetAnnotationView(annotation);
            if (view is InteractiveGraphicsView interactiveView)
            {
                this.Select(interactiveView, false);
            }
        }

        /// <summary>
        /// Deselect an annotation in this annotation container.
        /// </summary>
        /// <param name="annotation">The annotation to be deselected.</param>
        internal void DeselectAnnotation(Annotation annotation)
        {
            // Does nothing when the annotation has no view in this container.
            IAnnotationView? view = this.GetAnnotationView(annotation);
            if (view is InteractiveGraphicsView interactiveView)
            {
                this.Deselect(interactiveView);
            }
        }

        /// <summary>
        /// Removes an annotation from this annotation container.
        /// </summary>
        /// <param name="annotation">The annotation to be removed.</param>
        public void RemoveAnnotation(Annotation annotation)
        {
            // Only the first view whose Annotation matches is removed, and an annotation without a
            // view is ignored.
            if (this.GetAnnotationView(annotation) is View view)
            {
                this.Children.Remove(view);
            }
        }

        /// <summary>
        /// Gets the annotation view corresponding to an annotation.
        /// </summary>
        /// <param name="annotation">The annotation whose annotation view is to be retrieved.</param>
        /// <returns>The annotation view corresponding to the annotation.</returns>
        internal IAnnotationView? GetAnnotationView(Annotation annotation)
        {
            // A linear scan of Children, comparing each annotation view's Annotation with == and
            // returning the first match, or null when none matches.
            if (this.Children.Where(x => x is IAnnotationView view && view.Annotation == annotation).FirstOrDefault() is IAnnotationView view)
            {
                return view;
            }

            return null;
        }

        /// <summary>
        /// Update the eraser bounds when the ink thickness is changed.
        /// </summary>
        internal void InkEraserThicknessChanged()
        {
            // Needs both the eraser view and settings, and does nothing without them.
            if (this.InkEraserView is not null && this.Settings is not null)
            {
                // The eraser keeps its current top-left corner and becomes a square as wide as the
                // thickness; a thickness of 20 at (30, 40) gives (30, 40, 20, 20).
                float left = (float)this.InkEraserView.Bounds.X;
                float top = (float)this.InkEraserView.Bounds.Y;
                float width = this.Settings.InkEraser.Thickness;
                float height = this.Settings.InkEraser.Thickness;
                AbsoluteLayout.SetLayoutBounds(this.InkEraserView, new RectF(left, top, width, height));
                ViewUtils.PreserveQualityOnZoom(this.InkEraserView, this.ZoomFactor);
                // The drawable takes the new thickness too and is invalidated so that it redraws
                // at the new size.
                this.InkEraserView.Thickness = this.Settings.InkEraser.Thickness;
                this.InkEraserView.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Sets the drawing mode for the annotations to be drawn.
        /// </summary>
        /// <param name="annotationMode">The drawing mode for the annotations.</param>
        /// <param name="unconfirmedInk">The unconfirmed ink annotation.</param>
        internal void SetAnnotationMode(AnnotationMode annotationMode, InkAnnotation? unconfirmedInk = null)
        {
            // Setting the current mode again does nothing, so an unconfirmedInk passed with an
            // unchanged mode is ignored.
            if (this.annotationMode != annotationMode)
            {
                // Before the mode changes, the first combo box found in edit mode leaves edit
                // mode.
                var comboBoxView = this.Children.Where(child => child is ComboBoxWidgetView view && view.IsInEditMode).FirstOrDefault();
                if (comboBoxView is ComboBoxWidgetView cmbWidgetView)
                    cmbWidgetView.IsInEditMode = false;
                this.annotationMode = annotationMode;

                // These modes are handled by other paths and never draw on a canvas, so drawing is
                // switched off and any canvas is removed; every other mode starts a drawing
                // canvas.
                if (annotationMode is AnnotationMode.None or AnnotationMode.Highlight or AnnotationMode.Underline or AnnotationMode.StrikeOut or AnnotationMode.Squiggly or AnnotationMode.InkEraser or AnnotationMode.FreeText or AnnotationMode.Stamp or AnnotationMode.StickyNote or AnnotationMode.Signature)
                {
                    this.IsDrawingModeOn = false;
                    this.EndDrawingAnnotation();
                }
                else
                {
                    this.IsDrawingModeOn = true;
                    this.StartDrawingAnnotation(annotationMode, unconfirmedInk);
                }
            }
        }

        /// <summary>
        /// Starts drawing annotations on the annotation container.
        /// </summary>
        /// <param name="annotationMode">The mode for the annotation to be drawn.</param>
        /// <param name="unconfirmedInk">The unconfirmedl ink annotation.</param>
        internal void StartDrawingAnnotation(AnnotationMode annotationMode, InkAnnotation? unconfirmedInk = null)
        {
            // An annotation canvas is created before drawing a new annotation, and is removed after the drawing operation is complete.
            if (this.annotationCanvas is not null && this.Children.Contains(this.annotationCanvas))
                this.Children.Remove(this.annotationCanvas);

            // Ink mode uses an ink canvas, which may start from an unconfirmed ink annotation; a
            // finished stroke comes back through InkCanvas_AnnotationDrawingCompleted.
            if (annotationMode == AnnotationMode.Ink && this.Settings is not null)
            {
                var inkCanvas = new InkCanvasExt(this.Settings, unconfirmedInk);
                inkCanvas.AnnotationDrawingCompleted += this.InkCanvas_AnnotationDrawingCompleted;
                this.annotationCanvas = inkCanvas;
                // The canvas is added last, so it sits above every annotation view; AddAnnotation
                // inserts new views at the canvas index to keep it there.
                this.Children.Add(this.annotationCanvas);
            }
            else
            {
                // Modes not listed in the switch fall back to drawing a square.
                ShapeType shapeType = ShapeType.Square;
                switch (annotationMode)
                {
                    case AnnotationMode.Square:
                        shapeType = ShapeType.Square;
                        break;
                    case AnnotationMode.Circle:
                        shapeType = ShapeType.Circle;
                        break;
                    case AnnotationMode.Line:
                        shapeType = ShapeType.Line;
                        break;
                    case AnnotationMode.Arrow:
                        shapeType = ShapeType.Arrow;
                        break;
                    case AnnotationMode.Polyline:
                        shapeType = ShapeType.PolyLine;
                        break;
                    case AnnotationMode.Polygon:
                        shapeType = ShapeType.Polygon;
                        break;
                }

                // With Settings null no new canvas is created, although any previous canvas has
                // already been taken out of Children.
                if (this.Settings is not null)
                {
                    var shapeCanvas = new ShapeCanvasExt(this.Settings, shapeType);
                    // Each finished shape is handed to ShapeCanvas_AnnotationDrawingCompleted,
                    // which adds it to this page.
                    shapeCanvas.AnnotationDrawingCompleted += this.ShapeCanvas_AnnotationDrawingCompleted;
                    this.annotationCanvas = shapeCanvas;
                    this.Children.Add(this.annotationCanvas);
                }
            }
        }

        /// <summary>
        /// Handles the add ink annotation to renderer and its view to uiview.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void InkCanvas_AnnotationDrawingCompleted(object? sender, AnnotationEventArgs e)
        {
            // The page index must be set before AddAnnotation, so the new annotation belongs to
            // this container's page.
            if (e.Annotation != null)
                e.Annotation.PageNumber = this.PageNumber;
            this.AddAnnotation(e.Annotation!);
            // The base container is told about the view found after AddAnnotation, and it receives
            // null if that view is not yet in Children.
            this.OnAnnotationViewAdded(this.GetAnnotationView(e.Annotation!) as InteractiveGraphicsView);
        }

        /// <summary>
        /// Resets the ink canvas, if ink mode is enabled.
        /// </summary>
        internal void ResetInkCanvas()
        {
            // Only an ink canvas in ink mode is reset; the call does nothing in any other mode.
            if (this.annotationCanvas is InkCanvasExt inkCanvas && this.annotationMode == AnnotationMode.Ink)
            {
                inkCanvas.Reset();
            }
        }

        /// <summary>
        /// Changes the properties of an highlight annotation on this annotation container.
        /// </summary>
        /// <param name="annotation">The annotation whose properties are to be changed.</param>
        internal void ChangeHighlightProperty(Annotation annotation)
        {
            // Rebuilds the view by removing it and adding it again, so AddAnnotation recomputes
            // its bounds, its z-order position and its selection from the current model.
            this.RemoveAnnotation(annotation);
            this.AddAnnotation(annotation);
        }

        /// <summary>
        /// Updates the associated annotation view for the given annotation.
        /// </summary>
        /// <param name="annotation">The annotation object.</param>
        /// <param name="propertyToUpdate">The property name that needs to be updated.</param>
        internal void UpdateAnnotationView(Annotation annotation, string propertyToUpdate)
        {
            // Each recognised property name selects one update path; names that match no path for
            // the annotation's type end up in the generic redraw branch at the end, or do nothing.
            var annotationView = this.GetAnnotationView(annotation) as Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView;
            float multiplier = (float)AnnotationConstants.PageSizeMultiplier;

            // A hidden annotation is deselected first, so no selection border is left over its
            // invisible view.
            if (propertyToUpdate == "Hidden")
            {
                if (annotationView != null && annotation != null)
                {
                    if (annotation.IsSelected)
                        this.DeselectAnnotation(annotation);
                    annotationView.IsVisible = !annotation.Hidden;
                }
            }

            // Signature stamps re-lay out their view when their signature bounds change.
            if (annotation is StampAnnotation annot && annot.IsSignature && propertyToUpdate == "SignatureBounds")
            {
                //This is used to update the signature bounds.
                this.UpdateAnnotationBounds(annotation);
            }
            // A BoundingBox change re-lays out the view, and for lines, polylines and polygons it
            // also moves every point by the box's shift since the last snapshot.
            if (propertyToUpdate == "BoundingBox")
            {
                if (annotation != null)
                {
                    this.UpdateAnnotationBounds(annotation);
                }

                if (annotationView is ShapeDrawableView shapeView)
                {
                    // Updating the line point's positions.
                    if (annotation is LineAnnotation line)
                    {
                        // ChangingBounds and ChangingPoints are the snapshot taken on the last
                        // Points update. If the snapshot X is 100 and the new box X is 110,
                        // xChange is 10 and a snapshot point X of 120 becomes 130. The snapshot
                        // bounds stay unchanged, so each move during a drag is measured from the
                        // same origin.
                        if (line.ChangingBounds != null)
                        {
                            // The change values in the line points.
                            float xChange = (float)(line.BoundingBox.X - line.ChangingBounds.Value.X);
                            float yChange = (float)(line.BoundingBox.Y - line.ChangingBounds.Value.Y);
                            // The four snapshot values are copied before Points is written,
                            // because the Points path stores ChangingPoints as the same array as
                            // Points, and writing through one would change the other.
                            float[] oldPoints = new float[4] { line.ChangingPoints[0], line.ChangingPoints[1], line.ChangingPoints[2], line.ChangingPoints[3] };
                            line.Points[0] = (float)(line.ChangingPoints[0] + xChange);
                            line.Points[1] = (float)(line.ChangingPoints[1] + yChange);
                            line.Points[2] = (float)(line.ChangingPoints[2] + xChange);
                            line.Points[3] = (float)(line.ChangingPoints[3] + yChange);
                            // The copy becomes the new snapshot, so ChangingPoints no longer
                            // shares storage with Points.
                            line.ChangingPoints = oldPoints;
                            // The view receives the moved points converted to view units by the
                            // multiplier.
                            shapeView.LinePoints = new float[] { (float)(line.Points[0] * multiplier), (float)(line.Points[1] * multiplier), (float)(line.Points[2] * multiplier), (float)(line.Points[3] * multiplier) };
                        }
                    }
                    else if (annotation is PolylineAnnotation polyLine)
                    {
                        if (polyLine.ChangingBounds != null)
                        {
                            // The change values in the polyLine points.
                            float xChange = (float)(polyLine.BoundingBox.X - polyLine.ChangingBounds.Value.X);
                            float yChange = (float)(polyLine.BoundingBox.Y - polyLine.ChangingBounds.Value.Y);
                            List<PointF> oldPoints = new List<PointF>();
                            // The snapshot is copied into a new list because ChangingPoints can be
                            // the same list as Points, and the loop writes Points while reading
                            // the snapshot; the loop also needs Points to have at least as many
                            // entries as the snapshot.
                            oldPoints.AddRange(polyLine.ChangingPoints);
                            for (int i = 0; i < oldPoints.Count; i++)
                            {
                                polyLine.Points[i] = new PointF((float)(oldPoints[i].X + xChange), ((float)(oldPoints[i].Y + yChange)));
                            }

                            // The copy becomes the snapshot, so later moves still start from the
                            // unmoved positions.
                            polyLine.ChangingPoints = oldPoints;
                            List<PointF> points = new List<PointF>();
                            for (int i = 0; i < oldPoints.Count; i++)
                            {
                                points.Add(new PointF((float)(polyLine.Points[i].X * multiplier), ((float)(polyLine.Points[i].Y * multiplier))));
                            }
                            // The polyline view gets its points in view units.
                            shapeView.PolylinePoints = points;
                        }
                    }
                    else if (annotation is PolygonAnnotation polygon)
                    {

                        if (polygon.ChangingBounds != null)
                        {
                            // The change values in the polygon points.
                            float xChange = (float)(polygon.BoundingBox.X - polygon.ChangingBounds.Value.X);
                            float yChange = (float)(polygon.BoundingBox.Y - polygon.ChangingBounds.Value.Y);
                            List<PointF> oldPoints = new List<PointF>();
                            // As for polylines, the snapshot is copied so that writing Points
                            // can't change the values being read.
                            oldPoints.AddRange(polygon.ChangingPoints);
                            for (int i = 0; i < oldPoints.Count; i++)
                            {
                                polygon.Points[i] = new PointF((float)(oldPoints[i].X + xChange), ((float)(oldPoints[i].Y + yChange)));
                            }

                            polygon.ChangingPoints = oldPoints;
                            List<PointF> points = new List<PointF>();
                            for (int i = 0; i < oldPoints.Count; i++)
                            {
                                points.Add(new PointF((float)(polygon.Points[i].X * multiplier), ((float)(polygon.Points[i].Y * multiplier))));
                            }
                            // Polygons use the same PolylinePoints property as polylines for their
                            // view points.
                            shapeView.PolylinePoints = points;
                        }
                    }
                }
            }
            else
            {
                // Every path below needs a view; without one, only a pending dirty flag is
                // cleared.
                if (annotationView != null)
                {
                    //This condition is used to update the ink points, when the ink points is updated in the ink annotation.
                    if (annotation is InkAnnotation inkAnnotation && propertyToUpdate == "PointsCollection")
                    {
                        // Changing point value.
                        List<List<float>> points = new List<List<float>>();
                        // Each stroke is scaled into a new list of view-unit values, and the
                        // annotation's own points are not changed.
                        foreach (var item in inkAnnotation.PointsCollection)
                        {
                            var collection = new List<float>();
                            for (int i = 0; i < item.Count; i++)
                                collection.Add((float)(item[i] * AnnotationConstants.PageSizeMultiplier));
                            points.Add(collection);
                        }

                        (annotationView as InkDrawableView)?.SetPointsCollection(points);
                        annotationView.InvalidateDrawable();

                        // Updating the bounding rect.
                        int margin = AnnotationConstants.SelectionBorderMargin;
                        // The same border-minus-margin offset as in AddAnnotation is used, but
                        // here the size is divided by the view's current Scale instead of
                        // multiplied by the zoom.
                        Rect rect = (Rect)annotation.BoundingBox;
                        // With bounds (10, 20, 40, 30), multiplier 1, a border of 2 and a margin
                        // of 10, the offset is -9, so x is 1 and y is 11; at Scale 0.5 the width
                        // becomes 58 / 0.5 = 116.
                        float factor = inkAnnotation.BorderWidth / 2 * multiplier - margin;
                        double x = rect.X * multiplier + factor;
                        double y = rect.Y * multiplier + factor;
                        double width;
                        double height;
                        if (this.ZoomFactor >= 1)
                        {
                            width = ((rect.Width * multiplier - 2 * factor) / annotationView.Scale);
                            height = ((rect.Height * multiplier - 2 * factor) / annotationView.Scale);
                        }
                        else
                        {
                            width = rect.Width * multiplier - 2 * factor;
                            height = rect.Height * multiplier - 2 * factor;
                        }

                        Rect bounds = new Rect(x, y, width, height);
                        // Only InitialBounds is updated here; the layout bounds of the ink view
                        // are left as they are.
                        if (annotationView is InkAnnotationView iv)
                            iv.InitialBounds = bounds;
                    }

                    // This is updated when the point's collection are updated in the line annotation.
                    else if (annotation is LineAnnotation line && propertyToUpdate == "Points")
                    {
                        // Recomputes the box from the new points and lays the view out again, then
                        // snapshots the points and box that later BoundingBox changes move from.
                        // The snapshot shares the Points array, which the BoundingBox path copies
                        // before writing.
                        line.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                        line.ChangingPoints = line.Points;
                        line.ChangingBounds = line.BoundingBox;
                        if (annotationView is ShapeDrawableView shapeView)
                            shapeView.LinePoints = new float[] { (float)(line.Points[0] * multiplier), (float)(line.Points[1] * multiplier), (float)(line.Points[2] * multiplier), (float)(line.Points[3] * multiplier) };
                    }

                    // This is updated when the pointercollection are updated in the polylineannotion.
                    else if (annotation is PolylineAnnotation polyLine && propertyToUpdate == "Points")
                    {
                        // Follows the same sequence as for lines: new bounds, new layout, then a
                        // snapshot of the box and the points list.
                        polyLine.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                        polyLine.ChangingBounds = polyLine.BoundingBox;
                        polyLine.ChangingPoints = polyLine.Points;
                        List<PointF> points = new List<PointF>();
                        // The view's points are replaced only when it already holds a points list.
                        if (annotationView is ShapeDrawableView shapeView && shapeView.PolylinePoints != null)
                        {
                            for (int i = 0; i < polyLine.Points.Count; i++)
                                points.Add(new PointF((float)(polyLine.Points[i].X * multiplier), (float)(polyLine.Points[i].Y * multiplier)));

                            shapeView.PolylinePoints = points;
                        }

                        annotationView.InvalidateDrawable();
                    }

                    // This is updated when the properties are updated in the polygon annotation.
                    else if (annotation is PolygonAnnotation polygon && propertyToUpdate != "MarkAnnotationViewDirty")
                    {
                        // Polygon point changes follow the same bounds, layout and snapshot
                        // sequence as polylines; MarkAnnotationViewDirty is left out of this
                        // branch and goes on to the later branches.
                        if (propertyToUpdate == "Points")
                        {
                            polygon.UpdateBounds();
                            this.UpdateAnnotationBounds(annotation);
                            polygon.ChangingBounds = polygon.BoundingBox;
                            polygon.ChangingPoints = polygon.Points;
                            List<PointF> points = new List<PointF>();
                            if (annotationView is ShapeDrawableView shapeView && shapeView.PolylinePoints != null)
                            {
                                for (int i = 0; i < polygon.Points.Count; i++)
                                    points.Add(new PointF((float)(polygon.Points[i].X * multiplier), (float)(polygon.Points[i].Y * multiplier)));
                                shapeView.PolylinePoints = points;
                            }

                            annotationView.InvalidateDrawable();
                        }

                        // This is updated when the border style is updated in the polygon annotion.
                        else if (propertyToUpdate == "BorderStyle")
                        {
                            // Only the border style is copied to the view before it redraws.
                            if (annotationView is ShapeDrawableView shapeView)
                            {
                                shapeView.BorderStyle = polygon.BorderStyle;
                            }

                            annotationView.InvalidateDrawable();
                        }


                        // This is updated when border width is updated in the polygon annotation.
                        else if (propertyToUpdate == "BorderWidth")
                        {
                            // A new border width can change the bounding box, so the bounds are
                            // recomputed and the view is laid out again.
                            polygon.UpdateBounds();
                            this.UpdateAnnotationBounds(annotation);
                        }
                        else
                            annotationView.InvalidateDrawable();
                    }

                    // This is updated when border width is updated in the line annotation.
                    else if ((annotation is LineAnnotation line1) && propertyToUpdate == "BorderWidth")
                    {
                        // A line's bounds depend on its border width, so they are recomputed and
                        // the view is laid out again.
                        line1.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                    }

                    // This is updated when border width is updated in the polyLine annotation.
                    else if ((annotation is PolylineAnnotation polyLine1) && propertyToUpdate == "BorderWidth")
                    {
                        polyLine1.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                    }

                    // This is updated when the border style is updated in the rectangular annotion.
                    else if (annotation is SquareAnnotation rectangleAnnotation && propertyToUpdate == "BorderStyle")
                    {
                        // A square's new border style is copied to its drawable before the view
                        // redraws.
                        if (annotationView is ShapeDrawableView shapeView)
                        {
                            shapeView.BorderStyle = rectangleAnnotation.BorderStyle;
                        }

                        annotationView.InvalidateDrawable();
                    }

                    // This condition is used to update the color and opacity, when the color and opacity is updated in the highlight annotation.
                    else if (annotation is HighlightAnnotation highlight)
                    {
                        // Highlight segments are Path children of the markup view; any other child
                        // types are left alone.
                        TextMarkupAnnotationView? addAnnotView = annotationView as TextMarkupAnnotationView;
                        if (propertyToUpdate == "Opacity" || propertyToUpdate == "Color")
                        {
                            // Highlight fills keep 30 percent of the opacity: an opacity of 1
                            // gives alpha × 0.3 and 0.5 gives alpha × 0.15. With no markup view,
                            // the null comparison stops the loop at once.
                            for (int i = 0; i < addAnnotView?.Children.Count; i++)
                            {
                                if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                {
                                    path.BackgroundColor = annotation.Color.MultiplyAlpha(annotation.Opacity * 0.3f);
                                }
                            }
                        }
                        else if (propertyToUpdate == "IsLocked")
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation.MarkAnnotationViewDirty)
                        {
                            if (addAnnotView is not null)
                            {
                                // Path children are removed from the end backwards, so removing
                                // one does not shift the indices still to be visited; the segments
                                // are then drawn again from the model.
                                for (int i = addAnnotView.Children.Count - 1; i >= 0; i--)
                                {
                                    if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                        addAnnotView.Children.RemoveAt(i);
                                }
                                addAnnotView.DrawMarkupAnnotations(annotation);
                            }

                            // Below zoom 1 the Scale is reset to 1 before the layout;
                            // UpdateAnnotationBounds sets the markup Scale itself as well.
                            if (this.ZoomFactor >= 1)
                                this.UpdateAnnotationBounds(annotation);
                            else
                            {
                                annotationView.Scale = 1;
                                this.UpdateAnnotationBounds(annotation);
                            }

                            annotationView.InvalidateDrawable();
                            ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                            // The flag is cleared last, so a repeat notification does nothing
                            // until the model is marked dirty again.
                            annotation.SetMarkAnnotationViewDirty(false);
                        }
                    }

                    // This condition is used to update the color and opacity, when the color and opacity is updated in the underline and strikeout annotation.
                    else if (annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation)
                    {
                        // Underline and strikeout segments are Line children, and both their fill
                        // and stroke take the full color × opacity, without the highlight's 0.3
                        // factor.
                        TextMarkupAnnotationView? addAnnotView = annotationView as TextMarkupAnnotationView;
                        if (propertyToUpdate == "Opacity" || propertyToUpdate == "Color")
                        {
                            for (int i = 0; i < addAnnotView?.Children.Count; i++)
                            {
                                if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Line markupLine)
                                {
                                    markupLine.BackgroundColor = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                    markupLine.Stroke = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                }
                            }
                        }
                        else if (propertyToUpdate == "IsLocked")
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation.MarkAnnotationViewDirty)
                        {
                            if (addAnnotView is not null)
                            {
                                // Only Line children are removed before the segments are redrawn
                                // from the model.
                                for (int i = addAnnotView.Children.Count - 1; i >= 0; i--)
                                {
                                    if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Line)
                                        addAnnotView.Children.RemoveAt(i);
                                }
                                addAnnotView.DrawMarkupAnnotations(annotation);
                            }

                            // Below zoom 1 the Scale returns to 1, matching what
                            // UpdateAnnotationBounds sets for markups.
                            if (this.ZoomFactor >= 1)
                                this.UpdateAnnotationBounds(annotation);
                            else
                            {
                                annotationView.Scale = 1;
                                this.UpdateAnnotationBounds(annotation);
                            }

                            annotationView.InvalidateDrawable();
                            ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                            annotation.SetMarkAnnotationViewDirty(false);
                        }
                    }

                    // This condition is used to update the color and opacity, when the color and opacity is updated in the squigglyannotion annotation.
                    else if (annotation is SquigglyAnnotation squiggly)
                    {
                        // Squiggly segments are Path children whose stroke, not their fill,
                        // carries the color and opacity.
                        TextMarkupAnnotationView? addAnnotView = annotationView as TextMarkupAnnotationView;
                        if (propertyToUpdate == "Opacity" || propertyToUpdate == "Color")
                        {
                            for (int i = 0; i < addAnnotView?.Children.Count; i++)
                            {
                                if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                {
                                    path.Stroke = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                }
                            }
                        }
                        else if (propertyToUpdate == "IsLocked")
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation.MarkAnnotationViewDirty)
                        {
                            if (addAnnotView is not null)
                            {
                                // Old Path segments are removed from the end backwards before the
                                // squiggle is redrawn.
                                for (int i = addAnnotView.Children.Count - 1; i >= 0; i--)
                                {
                                    if (addAnnotView.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                        addAnnotView.Children.RemoveAt(i);
                                }
                                addAnnotView.DrawMarkupAnnotations(annotation);
                            }

                            if (this.ZoomFactor >= 1)
                                this.UpdateAnnotationBounds(annotation);
                            else
                            {
                                annotationView.Scale = 1;
                                this.UpdateAnnotationBounds(annotation);
                            }

                            annotationView.InvalidateDrawable();
                            ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                            annotation.SetMarkAnnotationViewDirty(false);
                        }
                    }

                    // This condition is used to update the color and opacity, when the color and opacity is updated in sticky note annotation.
                    else if (annotation is StickyNoteAnnotation stickyNoteAnnotation)
                    {
                        // A sticky note view holds a Grid as its first child, and the Grid's first
                        // child is the icon Path.
                        if (annotationView is StickyNoteAnnotationView stickyAnnotationView)
                        {
                            if (propertyToUpdate == "Opacity")
                            {
                                if (stickyAnnotationView?.Children.Count > 0)
                                {
                                    if (stickyAnnotationView.Children[0] is Grid parent)
                                    {
                                        // Opacity goes on the whole Grid, so the icon and anything
                                        // else inside it fade together.
                                        parent.Opacity = annotation.Opacity;
                                    }
                                }
                            }
                            else if (propertyToUpdate == "Color")
                            {
                                if (stickyAnnotationView?.Children.Count > 0)
                                {
                                    if (stickyAnnotationView.Children[0] is Grid parent)
                                    {
                                        if (parent.Children[0] is Microsoft.Maui.Controls.Shapes.Path path)
                                        {
                                            // Only the icon's fill takes the new color.
                                            path.Fill = annotation.Color;
                                        }
                                    }
                                }
                            }
                            else if (propertyToUpdate == "Icon")
                            {
                                if (stickyAnnotationView?.Children.Count > 0)
                                {
                                    if (stickyAnnotationView.Children[0] is Grid parent)
                                    {
                                        // Changing the icon rebuilds the Grid: the old one is
                                        // removed and the view builds a new one for the
                                        // annotation.
                                        stickyAnnotationView.Children.Remove(parent);
                                        // Bounds are reset to the default sticky note size first,
                                        // so the new icon view is built at that size.
                                        stickyNoteAnnotation.Bounds = stickyNoteAnnotation.GetDefualtStickyNoteSize();
                                        stickyAnnotationView.Children.Add(stickyAnnotationView.GetStickyNoteView(stickyNoteAnnotation));
                                    }
                                }
                            }
                            else if (propertyToUpdate == "Position")
                            {
                                if (stickyAnnotationView?.Children.Count > 0)
                                {
                                    // A moved sticky note only needs its layout bounds recomputed.
                                    this.UpdateAnnotationBounds(stickyNoteAnnotation);
                                }
                            }
                            else if (propertyToUpdate == "IsLocked")
                            {
                                annotationView.InvalidateDrawable();
                            }
                        }
                    }

                    // This condition is used to update the free text annotation view, when its properties are updated.
                    else if (annotation is FreeTextAnnotation freeTextAnnotation)
                    {
                        // A free-text view holds a Border whose Frame contains either a Label or a
                        // CustomizedEditor; views of any other shape are ignored.
                        var freeTextView = annotationView as FreeTextAnnotationView;
                        if (freeTextView?.Children.Count > 0)
                        {
                            if (freeTextView.Children[0] is Border parent)
                            {
                                if (parent.Content is Frame contentFrame)
                                {
                                    // The content is a label in the view mode and an editor in the editing mode.
                                    if (propertyToUpdate == "Opacity")
                                    {
                                        // Opacity applies to the whole Border, including its
                                        // stroke.
                                        parent.Opacity = freeTextAnnotation.Opacity;
                                    }
                                    else if (propertyToUpdate == "Color")
                                    {
                                        if (contentFrame.Content is Label label)
                                            label.TextColor = freeTextAnnotation.Color;
                                        else if (contentFrame.Content is CustomizedEditor editor)
                                            editor.TextColor = freeTextAnnotation.Color;
                                    }
                                    else if (propertyToUpdate == "Text")
                                    {
                                        if (contentFrame.Content is Label label)
                                        {
                                            label.Text = freeTextAnnotation.Text;
                                            // The view's bounds are fitted to the new text first,
                                            // then the layout bounds are recomputed from the
                                            // model.
                                            freeTextView.SetBoundsSilently(freeTextView.GetConstraintTextBounds(label));
                                            this.UpdateAnnotationBounds(annotation);
                                        }
                                        else if (contentFrame.Content is CustomizedEditor editor)
                                        {
                                            editor.Text = freeTextAnnotation.Text;
                                            freeTextView.SetBoundsSilently(freeTextView.GetConstraintTextBounds(editor));
                                            this.UpdateAnnotationBounds(annotation);
                                        }
                                    }
                                    else if (propertyToUpdate == "FontSize")
                                    {
                                        // The model's font size is in page units and is shown at
                                        // multiplier scale.
                                        if (contentFrame.Content is Label label)
                                            label.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier;
                                        else if (contentFrame.Content is CustomizedEditor editor)
                                            editor.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier;
                                    }
                                    else if (propertyToUpdate == "BorderWidth")
                                    {
                                        // The border is taken out and added back around the
                                        // thickness change, which puts it back as the view's last
                                        // child.
                                        freeTextView.Children.Remove(parent);
                                        var borderWidth = freeTextAnnotation.BorderWidth * AnnotationConstants.PageSizeMultiplier;
                                        parent.StrokeThickness = borderWidth;
                                        freeTextView.Children.Add(parent);
                                        annotationView.InvalidateDrawable();
                                        ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                                    }
                                    else if (propertyToUpdate == "BorderColor")
                                    {
                                        parent.Stroke = freeTextAnnotation.BorderColor;
                                    }
                                    else if (propertyToUpdate == "FillColor")
                                    {
                                        // Background and frame border share the fill color, so the
                                        // frame shows no separate outline.
                                        contentFrame.BackgroundColor = freeTextAnnotation.FillColor;
                                        contentFrame.BorderColor = freeTextAnnotation.FillColor;
                                    }
                                    else if (propertyToUpdate == "IsLocked")
                                    {
                                        annotationView.InvalidateDrawable();
                                    }
                                    else if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation.MarkAnnotationViewDirty)
                                    {
                                        freeTextView.Children.Remove(parent);
                                        // When dirty, the border, margin, padding and font are
                                        // multiplied by the zoom, because UpdateAnnotationBounds
                                        // gives the view a Scale of 1 over the zoom while the flag
                                        // is still set; the flag is cleared only at the end.
                                        var borderWidth = freeTextAnnotation.BorderWidth * AnnotationConstants.PageSizeMultiplier * AnnotationConstants.ZoomFactor;
                                        parent.StrokeThickness = borderWidth;
                                        freeTextView.Children.Add(parent);

                                        if (this.ZoomFactor >= 1)
                                        {
                                            parent.Margin = new Thickness((AnnotationConstants.SelectionBorderMargin + AnnotationConstants.SelectionBorderThickness) * AnnotationConstants.ZoomFactor);
                                            if (contentFrame.Content is Label label)
                                            {
                                                // At zoom 2 the label padding becomes 18, 14, 4, 14
                                                // instead of 9, 7, 2, 7.
                                                label.Padding = new Thickness(9 * AnnotationConstants.ZoomFactor, 7 * AnnotationConstants.ZoomFactor, 2 * AnnotationConstants.ZoomFactor, 7 * AnnotationConstants.ZoomFactor);
                                            }
                                            if (contentFrame.Content is Label text)
                                            {
                                                text.Text = freeTextAnnotation.Text;
                                                text.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier * AnnotationConstants.ZoomFactor;
                                                this.UpdateAnnotationBounds(annotation);
                                            }
                                            else if (contentFrame.Content is CustomizedEditor editor1)
                                            {
                                                editor1.Text = freeTextAnnotation.Text;
                                                editor1.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier * AnnotationConstants.ZoomFactor;
                                                this.UpdateAnnotationBounds(annotation);
                                            }
                                        }
                                        else
                                        {
                                            // Below zoom 1 the margin, padding and font are
                                            // unscaled, and the view's Scale is forced to 1 before
                                            // its bounds are laid out again.
                                            parent.Margin = new Thickness(AnnotationConstants.SelectionBorderMargin);
                                            if (contentFrame.Content is Label label)
                                            {
                                                label.Padding = new Thickness(9, 7, 2, 7);
                                            }
                                            if (contentFrame.Content is Label text)
                                            {
                                                text.Text = freeTextAnnotation.Text;
                                                text.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier;
                                                this.UpdateAnnotationBounds(annotation);
                                            }
                                            else if (contentFrame.Content is CustomizedEditor editor1)
                                            {
                                                editor1.Text = freeTextAnnotation.Text;
                                                editor1.FontSize = freeTextAnnotation.FontSize * AnnotationConstants.PageSizeMultiplier;
                                                this.UpdateAnnotationBounds(annotation);
                                            }
                                            freeTextView.Scale = 1;
                                            this.UpdateAnnotationBounds(annotation);
                                        }

                                        annotationView.InvalidateDrawable();
                                        ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                                        // Clearing the flag after all the UpdateAnnotationBounds
                                        // calls keeps the free-text scaling in those calls active.
                                        annotation.SetMarkAnnotationViewDirty(false);
                                    }
                                }
                            }
                        }
                    }

                    else
                    {
                        // This is used to update stampAnnotation's opacity, when the opacity is updated in stampAnnotation.
                        if (annotation is StampAnnotation stampAnnot && stampAnnot.View is not null)
                            stampAnnot.View.Opacity = stampAnnot.Opacity;

                        // The bounds of the shape and ink annotation views depend on the zoom factor, so they are updated here.
                        if ((annotation is ShapeAnnotation && annotationView is ShapeAnnotationView) || (annotation is InkAnnotation && annotationView is InkAnnotationView))
                        {
                            // Shape and ink views are laid out again by UpdateAnnotationBounds,
                            // which also sets their Scale from the zoom; below zoom 1 the Scale is
                            // reset first.
                            if (this.ZoomFactor >= 1)
                                this.UpdateAnnotationBounds(annotation);
                            else
                            {
                                annotationView.Scale = 1;
                                this.UpdateAnnotationBounds(annotation);
                            }

                            ViewUtils.PreserveQualityOnZoom(annotationView, AnnotationConstants.ZoomFactor);
                        }

                        // Every annotation reaching this branch is redrawn, including stamps and
                        // other types with no specific path.
                        annotationView.InvalidateDrawable();

                        if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation != null && annotation.MarkAnnotationViewDirty)
                            annotation.SetMarkAnnotationViewDirty(false);
                    }
                }
                else
                {
                    // With no view there is nothing to rebuild, so the dirty request is just
                    // acknowledged.
                    if (propertyToUpdate == "MarkAnnotationViewDirty" && annotation != null && annotation.MarkAnnotationViewDirty)
                        annotation.SetMarkAnnotationViewDirty(false);
                }
            }
        }

        /// <summary>
        /// Update the annotation bounds.
        /// </summary>
        /// <param name="annotation">Annotation whose bounds need to be updated.</param>
        internal void UpdateAnnotationBounds(Annotation annotation)
        {
            // Works out a per-type offset and Scale, then sets the view's layout bounds from the
            // model's BoundingBox; it does nothing when the annotation has no view.
            IAnnotationView? annotationView = this.GetAnnotationView(annotation);
            if (annotationView != null && annotationView is View)
            {
                double multiplier = AnnotationConstants.PageSizeMultiplier;
                int marginFactor = AnnotationConstants.SelectionBorderMargin;
                Rect annotationRect = (Rect)annotation.BoundingBox;
                double factorForZoom = AnnotationConstants.ZoomFactor;
                // The default offset is the negated selection margin, used by types with no
                // border-based offset, such as stamps and sticky notes.
                double factor = -marginFactor;

                if (annotation is InkAnnotation inkAnnotation)
                {
                    // Ink views change their Scale only when the model is marked dirty; otherwise
                    // their current Scale stays while the offset is still computed from the
                    // border.
                    if (annotationView is InkAnnotationView inkAnnotationView && annotation.MarkAnnotationViewDirty)
                    {
                        if (AnnotationConstants.ZoomFactor >= 1)
                        {
                            factor = (inkAnnotation.BorderWidth / 2 * multiplier) - marginFactor;
                            inkAnnotationView.Scale = 1 / factorForZoom;
                        }
                        else
                        {
                            factor = (inkAnnotation.BorderWidth / 2 * multiplier) - marginFactor;
                            inkAnnotationView.Scale = 1;
                        }
                    }
                    else
                    {
                        factor = (inkAnnotation.BorderWidth / 2 * multiplier) - marginFactor;
                    }
                }
                else if (annotation is FreeTextAnnotation freeTextAnnotation && annotation.MarkAnnotationViewDirty)
                {
                    FreeTextAnnotationView? freeTextannotationView = annotationView as FreeTextAnnotationView;
                    if (freeTextannotationView is not null)
                    {
                        factor = (freeTextAnnotation.BorderWidth / 2 * multiplier) - marginFactor;
                        if (AnnotationConstants.ZoomFactor >= 1)
                        {
                            freeTextannotationView.Scale = 1 / factorForZoom;
                        }
                        else
                        {
                            freeTextannotationView.Scale = 1;
                        }
                    }

                }
                else if (annotation is SquigglyAnnotation || annotation is HighlightAnnotation || annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation)
                {
                    TextMarkupAnnotationView? textMarkupAnnotationView = annotationView as TextMarkupAnnotationView;
                    if (textMarkupAnnotationView is not null)
                    {
                        if (AnnotationConstants.ZoomFactor >= 1)
                        {
                            // Text markups shrink the margin by the zoom without truncation; at
                            // zoom 2 a margin of 10 gives an offset of -5 and a Scale of 0.5.
                            factor /= factorForZoom  ;
                            textMarkupAnnotationView.Scale = 1 / factorForZoom;
                        }
                        else
                        {
                            factor = -marginFactor;
                            textMarkupAnnotationView.Scale = 1;
                        }
                    }
                }
                else if (annotation is ShapeAnnotation shapeAnnotation)
                {
                    // Shapes always use the border-based offset and always get their Scale set
                    // from the zoom.
                    factor = (shapeAnnotation.BorderWidth / 2 * multiplier) - marginFactor;
                    ShapeAnnotationView? shapeAnnotationView = annotationView as ShapeAnnotationView;
                    if (shapeAnnotationView is not null)
                    {
                        if (AnnotationConstants.ZoomFactor >= 1)
                        {
                            shapeAnnotationView.Scale = 1 / factorForZoom;
                        }
                        else
                        {
                            shapeAnnotationView.Scale = 1;
                        }
                    }
                }


                double left = annotationRect.X * multiplier + factor;
                double top = annotationRect.Y * multiplier + factor;
                double width;
                double height;

                // These types get zoom-times larger layout sizes at zoom 1 or above. A shape with
                // bounds (10, 10, 100, 50), multiplier 1, a border of 2 and a margin of 10 has an
                // offset of -9, giving (1, 1, 236, 136) at zoom 2 with Scale 0.5.
                if ((annotation is ShapeAnnotation || annotation is InkAnnotation || annotation is FreeTextAnnotation || annotation is SquigglyAnnotation || annotation is HighlightAnnotation || annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation) && factorForZoom >= 1)
                {
                    width = (double)((annotationRect.Width * multiplier - 2 * factor) * factorForZoom);
                    height = (double)((annotationRect.Height * multiplier - 2 * factor) * factorForZoom);
                }
                else
                {
                    // Stamps, sticky notes and any zoom below 1 use the plain padded size.
                    width = annotationRect.Width * multiplier - 2 * factor;
                    height = annotationRect.Height * multiplier - 2 * factor;
                }

                Rect bounds = new Rect(left, top, width, height);
                AbsoluteLayout.SetLayoutBounds((View)annotationView, bounds);
            }
        }

        /// <summary>
        /// Handles the adding the different shape annotation to renderer and its view to uiview.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event data.</param>
        private void ShapeCanvas_AnnotationDrawingCompleted(object? sender, AnnotationEventArgs e)
        {
            // Works like the ink handler: the page index is stamped, the annotation is added, and
            // the base container is told about the view found for it.
            if (e.Annotation != null)
                e.Annotation.PageNumber = this.PageNumber;
            this.AddAnnotation(e.Annotation!);
            this.OnAnnotationViewAdded(this.GetAnnotationView(e.Annotation!) as Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView);
        }

        /// <summary>
        /// Ends the drawing of the annotations on the annotation container.
        /// </summary>
        internal void EndDrawingAnnotation()
        {
            // Removes the canvas from Children and clears the field; calling it when no canvas
            // exists only sets the field to null.
            if (this.annotationCanvas is not null)
                this.Children.Remove(this.annotationCanvas);
            this.annotationCanvas = null;
        }

        /// <inheritdoc/>
        internal override bool OnTapToSelect(TapEventArgs e)
        {
            // Every path returns false; the method works through the events it raises and the
            // calls it makes. Open dialogs block all tap handling.
            if (DialogBase.IsAnyDialogOpen)
                return false;
            // In free-text mode taps are handled elsewhere, so Tapped is not raised either.
            if (annotationMode == AnnotationMode.FreeText)
                return false;

            // Tapped is raised before any hit-testing, for every tap that gets past the two guards
            // above.
            Tapped?.Invoke(this, e);
            var uiView = this.activeFreeText as FreeTextView;
            if (uiView is not null)
            {
                Rect rect = uiView.Bounds;
                float borderThickness = AnnotationConstants.SelectionBorderThickness;
                float margin = AnnotationConstants.SelectionBorderMargin;
                // The hit area is the view bounds inset by (margin − border thickness) on each
                // side; bounds (100, 100, 200, 80) with a margin of 10 and a thickness of 2 give
                // (108, 108, 184, 64).
                var x = (float)rect.X + (margin - borderThickness);
                var y = (float)rect.Y + (margin - borderThickness);
                var width = (float)(rect.Width - (2 * (margin - borderThickness)));
                var height = (float)(rect.Height - (2 * (margin - borderThickness)));
                RectF bounds = new RectF(x, y, width, height);
                if ((this.activeFreeText as InteractiveGraphicsView)?.Children[0] is Border parent)
                {
                    // Ads a margin for the selection border.
                    if (parent.Content is Frame frame)
                    {
                        // When we are in the editing mode. Change the opacity, Color text and textbounds in Editor.
                        if (frame.Content is CustomizedEditor editor)
                        {
                            // A tap outside the free text being edited ends editing, clears the
                            // active free text, and then goes on to normal tap handling.
                            if (!bounds.Contains(e.TapPoint))
                            {
                                this.DisableEditingMode(uiView);
                                this.activeFreeText = null;
                            }
                            else
                            {
                                // A tap inside the editor moves the cursor to the end of the text
                                // when the editor is focused, and nothing else handles the tap.
                                if (editor.IsFocused)
                                {
                                    editor.CursorPosition = editor.Text.Length;
                                }
                                return false;
                            }
                        }
                    }
                }
            }

            // Form-field, selection and signature handling below happen only when the container
            // sits in a PdfPageView.
            if (this.Parent is PdfPageView pdfPageView)
            {
                // Need to handle the hyperlink click.
                this.IsHyperlinkClickHandled = true;
                // IsHyperlinkClickHandled is true only while the page's OnTapped runs and is reset
                // straight after.
                bool isFormFieldTapped = pdfPageView.OnTapped(e);
                this.IsHyperlinkClickHandled = false;

                // When the page reports a form-field tap, the container's own selection and widget
                // handling are skipped and only the resets below run.
                if (!isFormFieldTapped)
                {
                    // Need to handle the single tap combo box listview scenario.
                    var comboBoxListViews = this.Children.Where(child => child is ComboBoxListView view && view.Bounds.Contains(e.TapPoint) && view.IsInEditMode);
                    // If an open combo list contains the tap point, the first such list takes the
                    // tap and nothing else happens.
                    if (comboBoxListViews == null || comboBoxListViews.Any())
                    {
                        if (comboBoxListViews is not null && comboBoxListViews.First() is ComboBoxListView view)
                        {
                            // The tap is converted to list-local coordinates; a tap at (150, 300)
                            // on a list at (100, 250) arrives as (50, 50).
                            Point touchPoint = new(e.TapPoint.X - view.Bounds.X, e.TapPoint.Y - view.Bounds.Y);
                            view.OnTap(touchPoint);
                        }

                        return false;
                    }

                    // The base container tries to select an annotation first; only when nothing is
                    // selected and a signature is waiting to be placed is OnTapToAddSignature
                    // raised.
                    bool isAnnotationSelected = base.OnTapToSelect(e);
                    if (!isAnnotationSelected && SignatureHelper.CurrentSignatureItem is not null)
                        OnTapToAddSignature?.Invoke(this, e);
                    // Form widgets respond to taps only when no annotation mode is active and the
                    // tap selected no annotation.
                    var annotationModeNone = !isAnnotationSelected && annotationMode == AnnotationMode.None;
                    if (annotationModeNone)
                    {
                        Point scaledPoint = e.TapPoint;
                        IView? selectedUi = null;
                        var uiCollectionWithinRadius = this.Children.Where(child => child is FormWidgetView view && view.Bounds.Contains(scaledPoint));
                        // A widget is handled only when exactly one widget contains the point;
                        // when several overlap there, none is chosen and the resets below run.
                        if (uiCollectionWithinRadius != null && uiCollectionWithinRadius.Count() > 0)
                        {
                            if (uiCollectionWithinRadius.Count() == 1)
                                selectedUi = uiCollectionWithinRadius.FirstOrDefault();

                            // A tap on a read-only field returns at once, without the resets.
                            if (selectedUi is not null && selectedUi is FormWidgetView formWidgetView)
                            {
                                //Return if formfield is readonly
                                if (formWidgetView.Widget.Field.ReadOnly)
                                    return false;

                                // The page is told about the field before the widget gets the tap
                                // in its own local coordinates.
                                PdfPageView? pageView = this.Parent as PdfPageView;
                                pageView?.OnFormFieldTapped(formWidgetView.Widget);

                                Point touchPoint = new(e.TapPoint.X - formWidgetView.Bounds.X, e.TapPoint.Y - formWidgetView.Bounds.Y);
                                formWidgetView.OnTap(touchPoint);

                                // The tapped combo box's list is brought to the top, then list and
                                // combo boxes not under the tap leave edit mode.
                                this.SetComboBoxListViewZIndex(formWidgetView);
                                this.ResetListBoxFormFieldState(scaledPoint);
                                this.ResetComboBoxFormFieldState(scaledPoint);

                                return false;
                            }
                        }
                    }
                }

                // Reached by taps that did not end on a widget; open list and combo boxes away
                // from the point close.
                this.ResetListBoxFormFieldState(e.TapPoint);
                this.ResetComboBoxFormFieldState(e.TapPoint);
            }

            return false;
        }

        /// <summary>
        /// If tap performed on blank screen, then need to check to reset the IsInEditMode property.
        /// So, this method is created to do that.
        /// </summary>
        /// <param name="scaledPoint">zoomed point</param>
        private void ResetListBoxFormFieldState(Point scaledPoint)
        {
            // Every list box whose bounds don't contain the point leaves edit mode.
            var lisbox = this.Children.Where(child => child is FormWidgetView view && view is ListBoxWidgetView && !(view as ListBoxWidgetView)!.Bounds.Contains(scaledPoint));
            if (lisbox != null)
            {
                if (lisbox.Count() > 0)
                {
                    foreach (ListBoxWidgetView view in lisbox)
                    {
                        view.IsInEditMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// If tap performed on blank screen, then need to check to reset the IsInEditMode property.
        /// So, this method is created to do that.
        /// </summary>
        /// <param name="scaledPoint">zoomed point</param>
        private void ResetComboBoxFormFieldState(Point scaledPoint)
        {
            // Combo boxes whose own bounds don't contain the point are checked next against their
            // dropdown bounds.
            var comboBox = this.Children.Where(child => child is FormWidgetView view && view is ComboBoxWidgetView && !(view as ComboBoxWidgetView)!.Bounds.Contains(scaledPoint));
            if (comboBox != null)
            {
                if (comboBox.Count() > 0)
                {
                    foreach (ComboBoxWidgetView view in comboBox)
                    {
                        //Reset combobox list view state when combobox item loses its focus.
                        if (view.Widget.Field is ComboBoxFormField field)
                        {
                            // The dropdown bounds come from the same rule used to place the list,
                            // including the upward flip near the page bottom.
                            Rect listViewBounds = this.GetComboBoxListViewBounds(field, view.Bounds);
                            // A combo box stays open while the tap falls inside its dropdown, and
                            // closes only when the tap is outside both the box and its list.
                            if (view.IsInEditMode && !listViewBounds.Contains(scaledPoint))
                            {
                                view.IsInEditMode = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the comboBox listview zIndex in higher precedence.
        /// </summary>
        /// <param name="tappedView">Tapped view.</param>
        private void SetComboBoxListViewZIndex(FormWidgetView tappedView)
        {
            // The top index is taken before the removal; with 5 children and the list at index 1,
            // removal leaves 4 and inserting at 4 puts the list last.
            int maxZIndex = this.Children.Count - 1;
            if (tappedView.Widget.Field is ComboBoxFormField field)
            {
                var listViewBounds = this.GetComboBoxListViewBounds(field, tappedView.Bounds);
                // The dropdown is found by exact bounds equality, and when several match, the last
                // one is the one moved.
                var comboBoxListViews = this.Children.Where(child => child is ComboBoxListView view && view.Bounds == listViewBounds);
                ComboBoxListView? lastView = null;
                foreach (var listView in comboBoxListViews)
                {
                    lastView = (ComboBoxListView)listView;
                }

                if (lastView != null)
                {
                    //Re-insert the tapped view to max zIndex.
                    this.Children.Remove(lastView);
                    this.Children.Insert(maxZIndex, lastView);
                }
            }
        }

        /// <summary>
        /// Close all ComboBoxListViews on the PdfPageView.
        /// </summary>
        internal void CloseAllComboBoxListView()
        {
            // Runs through Dispatch and closes each combo box that is in edit mode.
            this.Dispatch(() =>
            {
                var comboBoxWidgetView = this.Children.Where(child => child is FormWidgetView view && view is ComboBoxWidgetView);
                if (comboBoxWidgetView != null && comboBoxWidgetView.Count() > 0)
                {
                    foreach (ComboBoxWidgetView view in comboBoxWidgetView)
                    {
                        if (view.IsInEditMode)
                            view.IsInEditMode = false;
                    }
                }
            });
        }

        /// <summary>
        /// Unloads the viewport manager and annotation annotation.
        /// </summary>
        internal void Unload()
        {
            // Drops the viewport manager and settings, removes every event subscriber, clears the
            // children, and then clears the base container's own state.
            if(this.viewportManager != null)
            this.viewportManager = null;
            if(this.Settings != null)
            this.Settings = null;
            this.Tapped = null;
            this.OnTapToAddSignature = null;
            this.Touched = null;
            this.Children.Clear();
            this.Clear();
        }

        /// <summary>
        /// Remove the focus of the form fields.
        /// </summary>
        internal void UnfocusFormFields()
        {
            // Text boxes lose focus and list and combo boxes leave edit mode; other widget types
            // are not touched.
            var formFields = this.Children.Where(child => child is FormWidgetView);
            foreach (var item in formFields)
            {
                if (item is TextBoxWidgetView textBoxWidgetView)
                    textBoxWidgetView.RemoveFocus();
                else if (item is ListBoxWidgetView listBoxWidgetView)
                    listBoxWidgetView.IsInEditMode = false;
                else if (item is ComboBoxWidgetView comboBoxWidgetView)
                    comboBoxWidgetView.IsInEditMode = false;
            }
        }

        /// <summary>
        /// Raised when the container is double tapped.
        /// </summary>
        /// <param name="e">The arguments for the touch gesture.</param>
        public void OnDoubleTap(TapEventArgs e)
        {
            // Children are checked in order, and the first sticky note or free text that contains
            // the point handles the double tap.
            double factor = AnnotationConstants.ZoomFactor;
            Point point = e.TapPoint;
            // Handling selection of the sticky note annotation.
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is StickyNoteAnnotationView stickyAnnotationView)
                {
                    Rect bounds = base.GetUnscalableStickyAnnotationBounds(stickyAnnotationView.Bounds);
                    // Sticky notes are drawn at 1 / zoom scale, so the margin and border are
                    // divided by the zoom; at zoom 2 with a margin of 10 and a thickness of 2 the
                    // inset is 5 − 1 = 4.
                    float borderThickness = (float)(AnnotationConstants.SelectionBorderThickness / factor);
                    float margin = (float)(AnnotationConstants.SelectionBorderMargin / factor);
                    float x = (float)bounds.X + (margin - borderThickness);
                    float y = (float)bounds.Y + (margin - borderThickness);
                    float width = (float)(bounds.Width - (2 * (margin - borderThickness)));
                    float height = (float)(bounds.Height - (2 * (margin - borderThickness)));
                    RectF rect = new RectF(x, y, width, height);
                    // A double tap inside a sticky note is passed to the page, which receives the
                    // note's annotation.
                    if (rect.Contains(point))
                    {
                        (this.Parent as PdfPageView)?.OnStickyNoteDoubleTapped(stickyAnnotationView.Annotation);
                        return;
                    }
                }
                // Handling selection of the free text annotation.
                else if (this.Children[i] is FreeTextAnnotationView freeTextAnnotationView)
                {
                    float borderThickness = AnnotationConstants.SelectionBorderThickness;
                    float margin = AnnotationConstants.SelectionBorderMargin;
                    float x = (float)freeTextAnnotationView.Bounds.X + (margin - borderThickness);
                    float y = (float)freeTextAnnotationView.Bounds.Y + (margin - borderThickness);
                    float width = (float)(freeTextAnnotationView.Bounds.Width - (2 * (margin - borderThickness)));
                    float height = (float)(freeTextAnnotationView.Bounds.Height - (2 * (margin - borderThickness)));
                    RectF rect = new RectF(x, y, width, height);
                    // A free text enters editing only when it contains the point, is already
                    // selected and is not locked.
                    if (rect.Contains(point) && freeTextAnnotationView.Annotation.IsSelected)
                    {
                        if (freeTextAnnotationView.Annotation is FreeTextAnnotation freeTextAnnotation && !freeTextAnnotation.IsLocked)
                        {
                            // The view becomes the active free text before editing starts, so
                            // later taps and Completed events go to it.
                            this.activeFreeText = freeTextAnnotationView;
                            this.EnableEditingMode(freeTextAnnotationView);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enable editing mode for the free text annotation.
        /// </summary>
        /// <param name="freeTextView">FreeTextView.</param>
        private void EnableEditingMode(FreeTextAnnotationView freeTextView)
        {
            // Switches to editing only when the content is still a Label; a view already showing
            // an editor is left as it is.
            if ((freeTextView as FreeTextAnnotationView)?.Children[0] is Border parent
                  && parent.Content is Frame frame && frame.Content is Label label)
            {
                CustomizedEditor editor = this.CreateCustomizedEditor(label);
                // Unfocused keeps focus in the editor, ParentChanged focuses it once it is
                // attached, and Completed writes the text back; CreateLabelFrame detaches all
                // three when editing ends.
                editor.Unfocused += this.Editor_Unfocused;
                editor.ParentChanged += this.Editor_ParentChanged;
                editor.Completed += this.OnTextEntered;
                // The text is selected by ParentChanged after a delay, not on focus.
                editor.SelectAllOnFocus = false;
                Frame labelFrame = this.CreateEditorFrame(frame, editor);
                // Border padding is set to zero while editing, and DisableEditingMode sets the
                // same value when returning to the label.
                parent.Padding = new Thickness(0);
                parent.Content = labelFrame;
            }
        }

        /// <summary>
        /// Focus the editor when it is focusing on the screen.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private async void Editor_ParentChanged(object? sender, EventArgs e)
        {
            // Runs once the editor has a parent: after a 10 ms delay it selects the full text
            // length and takes focus.
            if (sender is Editor editor && editor.Parent != null)
            {
                await Task.Delay(10);
                editor.SelectionLength = editor.Text.Length;
                editor.Focus();
            }
        }

        /// <summary>
        /// Create a new instance of the CustomizedEditor.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <returns>Return a instance of the CustomizedEditor.</returns>
        private CustomizedEditor CreateCustomizedEditor(Label label)
        {
            // The editor copies the label's text, font and color and has a transparent background,
            // so the frame's fill shows through.
            return new CustomizedEditor()
            {
                Background = Microsoft.Maui.Graphics.Colors.Transparent,
                Text = label.Text,
                FontFamily = label.FontFamily,
                FontSize = label.FontSize,
                VerticalTextAlignment = label.VerticalTextAlignment,
                TextColor = label.TextColor,

            };
        }

        /// <summary>
        /// Create a new instance of the Frame wrapped with editor.
        /// </summary>
        /// <param name="frame">The frame to be associated as a reference.</param>
        /// <param name="editor">The customized editor to be wrapped in the new frame.</param>
        /// <returns>A new instance of frame.</returns>
        private Frame CreateEditorFrame(Frame frame, CustomizedEditor editor)
        {
            // The negative padding pulls the editor outward on every side, and more at the bottom;
            // the background and border copy the old frame's background color.
            Frame labelFrame = new Frame
            {
                Padding = new Thickness(-2, -2, -2, -4),
                BackgroundColor = frame.BackgroundColor,
                BorderColor = frame.BackgroundColor,
                CornerRadius = 0,
                Content = editor
            };

            return labelFrame;
        }

        /// <summary>
        /// Raised when the text editor is completed to enter text.
        /// </summary>
        /// <param name="sender">The object that raised event.</param>
        /// <param name="e">The event args.</param>
        private void OnTextEntered(object? sender, EventArgs e)
        {
            // Completed writes the text only while the active view belongs to a free-text
            // annotation.
            if (this.activeFreeText is IAnnotationView annotationView
                && annotationView.Annotation is FreeTextAnnotation freeTextAnnotation
                && sender is CustomizedEditor editor)
            {
                freeTextAnnotation.Text = editor.Text;
            }
        }

        /// <summary>
        /// Disable editing mode for the free text annotation.
        /// </summary>
        /// <param name="view">The free text view.</param>
        private void DisableEditingMode(FreeTextView view)
        {
            // Returns to view mode only when the content is an editor; a view already showing a
            // label is left unchanged.
            if ((view as InteractiveGraphicsView)?.Children[0] is Border parent
               && parent.Content is Frame frame && frame.Content is Editor editor)
            {
                // Free text annotation Border Thickness.
                parent.Padding = new Thickness(0);
                if (view is FreeTextAnnotationView annotationView)
                {
                    parent.Content = this.CreateLabelFrame(annotationView, editor, frame);
                    if (annotationView.Annotation is FreeTextAnnotation freeTextAnnotation)
                    {
                        // The annotation stops counting as newly added, and its Text is written
                        // only when the editor changed it.
                        freeTextAnnotation.IsNewlyAdded = false;
                        if (freeTextAnnotation.Text != editor.Text)
                            freeTextAnnotation.Text = editor.Text;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an new instance of frame with label associated with label.
        /// </summary>
        /// <param name="view">The freetext annotation view.</param>
        /// <param name="editor">The customized editor.</param>
        /// <param name="frame">The existing frame to be used.</param>
        /// <returns>A new instance of frame.</returns>
        private Frame CreateLabelFrame(FreeTextAnnotationView view, Editor editor, Frame frame)
        {
            // The handlers must come off before Unfocus, because Editor_Unfocused would otherwise
            // focus the editor again 10 ms later.
            editor.Unfocused -= this.Editor_Unfocused;
            editor.ParentChanged -= this.Editor_ParentChanged;
            editor.Completed -= this.OnTextEntered;
            editor.Unfocus();

            // The new label is built from the editor's current text, font size, family and color,
            // so any unsaved text shows in view mode.
            var label = view.GetLabel(editor.Text, editor.FontSize, editor.FontFamily, editor.TextColor);
            Frame newFrame = new Frame
            {
                Content = label,
                CornerRadius = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = frame.BackgroundColor,
                BorderColor = frame.BackgroundColor
            };

            return newFrame;
        }

        /// <summary>
        /// Unfocus the editor when it is unfocused.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private async void Editor_Unfocused(object? sender, FocusEventArgs e)
        {
            // While this handler is attached, losing focus leads to the editor focusing again
            // after 10 ms, so focus stays in the editor until editing ends.
            CustomizedEditor? editor = sender as CustomizedEditor;

            if (editor is not null)
            {
                await Task.Delay(10);
                editor.Focus();
            }
        }

        /// <summary>
        /// Raised when a component detects a long press motion.
        /// </summary>
        /// <param name="e">The arguments for the touch gesture.</param>
        public void OnLongPress(LongPressEventArgs e)
        {
            // Records the point only; nothing else is done on a long press.
            this.longPressedPoint = e.TouchPoint;
        }

        #endregion

        #region Internal Overriden Methods
        /// <summary>
        /// Determines whether an annotation view can be selected on tap.
        /// </summary>
        /// <param name="annotationView">The annotation view.</param>
        /// <param name="scaledPoint"> The point where user tapped.</param>
        /// <returns>True if the annotation can be selected on tap; otherwise, false.</returns>
        internal override bool CanSelectAnnotationOnTap(IView annotationView, Point scaledPoint)
        {
            // In ink eraser mode, tapping selects no annotation on the page.
            if (this.Parent is PdfPageView pdfPageView)
            {
                AnnotationMode pageAnnotationMode = pdfPageView.GetAnnotationMode();

                if (pageAnnotationMode == AnnotationMode.InkEraser)
                {
                    return false;
                }
            }
            // A text markup is hit only inside one of its placed segment bounds, not anywhere in
            // its overall box, and a markup with no children is never hit.
            if (annotationView is TextMarkupAnnotationView textMarkup)
            {
                // Textmarkupannotation to be selected if tap on particular segment
                if (textMarkup.Children is not null && textMarkup.Children.Count > 0)
                {
                    for (int i = 0; i < textMarkup.ChildPlacedPageBounds.Count; i++)
                    {
                        if (textMarkup.ChildPlacedPageBounds[i].Contains(scaledPoint))
                            return true;
                    }
                }
                return false;
            }
            else if (annotationView is FreeTextAnnotationView freetext)
            {
                // Free text is hit-tested against the base container's unscalable bounds for the
                // view.
                if (base.GetUnscalableBounds(freetext.Bounds).Contains(scaledPoint))
                {
                    return true;
                }
                return false;
            }
            else if (annotationView is StickyNoteView stickYnoteview)
            {
                // Sticky note views use the base container's sticky-specific unscalable bounds for
                // hit-testing.
                if (base.GetUnscalableStickyAnnotationBounds(stickYnoteview.Bounds).Contains(scaledPoint))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Other annotation views use the default behaviour.
                return base.CanSelectAnnotationOnTap(annotationView, scaledPoint);
            }
        }

        /// <inheritdoc/>
        public override void OnTouch(PointerEventArgs e)
        {
            // In eraser mode the stylus flag is refreshed before base.OnTouch runs for this
            // pointer event.
            if (this.annotationMode == AnnotationMode.InkEraser)
                this.UpdateStylusTouchStatus(e);
            base.OnTouch(e);
            // Touched is raised after the base container has processed the pointer event.
            Touched?.Invoke(this, e);
            if (e.Action == PointerActions.Pressed)
            {
                // isPressed holds back sticky-note hover events until the pointer is released or
                // cancelled.
                this.isPressed = true;

                // Notifies the page view that the annotation container is pressed.
                if (this.Parent is PdfPageView pdfPageView)
                    pdfPageView.OnAnnotationContainerTapped();
            }

            if (e.Action == PointerActions.Moved)
            {
                // On pointer move, sticky note hover is tracked: the first sticky view whose
                // bounds contain the point raises an enter event, and the flag stops it repeating;
                // leaving all of them raises an exit event.
                double factor = AnnotationConstants.ZoomFactor;
                // Handling hovering of the Sticky Note annotation.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is StickyNoteAnnotationView stickyAnnotationView)
                    {
                        // The search covers every sticky view on each pass, so the outer loop only
                        // repeats a check that the flag keeps from raising duplicate events.
                        var child = this.Children.Where(v => v is StickyNoteAnnotationView && base.GetAnnotationBounds((v as StickyNoteAnnotationView)!).Contains(e.TouchPoint));
                        if (child != null)
                        {
                            IView? view = child.FirstOrDefault();
                            if (view is StickyNoteAnnotationView annotationView)
                            {
                                // An enter event is raised only on moving into a note while no
                                // press is active.
                                if (!this.stickyNoteHovered && !this.isPressed)
                                {
                                    this.stickyNoteHovered = true;
                                    (this.Parent as PdfPageView)?.OnStickyNotePointerEntered(annotationView.Annotation);
                                }
                            }
                            else if (this.stickyNoteHovered)
                            {
                                this.stickyNoteHovered = false;
                                (this.Parent as PdfPageView)?.OnStickyNotePointerExited();
                            }
                        }
                        else if (this.stickyNoteHovered)
                        {
                            this.stickyNoteHovered = false;
                            (this.Parent as PdfPageView)?.OnStickyNotePointerExited();
                        }
                    }
                }
            }

            // Releasing or cancelling ends the press, so hover events can fire again.
            if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
            {
                this.isPressed = false;
            }
        }
        /// <summary>
        /// Updates the stylus touch status value based on the touchScreen input mode value.
        /// </summary>
        /// <param name="e">The event argument.</param>
        private void UpdateStylusTouchStatus(PointerEventArgs e)
        {
            if (this.Settings is not null)
            {
                // The flag is true only for a stylus device while ink input is set to Stylus; any
                // other device or mode sets it false.
                if (e.PointerDeviceType == PointerDeviceType.Stylus && this.Settings.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus)
                    this.Settings.Ink.IsStylusModeWithStylusTouch = true;
                else
                    this.Settings.Ink.IsStylusModeWithStylusTouch = false;
            }
        }

        /// <inheritdoc/>
        internal override bool CanEraseInkView(InteractiveGraphicsView inkView)
        {
            // Ink is erasable only when the settings allow editing its annotation; views with no
            // annotation, or a container with no settings, allow erasing.
            if (inkView is IAnnotationView annotationView && annotationView.Annotation is Annotation annotation
                && this.Settings is not null)
            {
                // Check for the ink annotation edit permission
                return this.Settings.CanEdit(annotation);
            }

            return true;
        }

        /// <summary>
        /// Erases the points of the ink annotation view that matches the given annotation.
        /// </summary>
        /// <param name="annotation">The ink annotation to be erased.</param>
        /// <param name="touchPoint">The point where the eraser touched.</param>
        /// <param name="eraserThickness">The eraser thickness.</param>
        internal void GetInkView(Annotation annotation, PointF touchPoint, float eraserThickness)
        {
            // Erases near a touch point on the ink view for the given annotation and writes the
            // remaining points back to it. Each ink drawable whose annotation has an equal
            // BoundingBox and the same PointsCollection by == is processed.
            IAnnotationView? annotationView;
            InkAnnotation? existedInkAnnotation;

            foreach (View child in Children)
            {
                if (child is InkDrawableView drawableView && (annotationView = drawableView as IAnnotationView) is not null && CanEraseInkView(drawableView))
                {
                    if (annotationView.Annotation.BoundingBox == annotation.BoundingBox)
                    {
                        // The touch point is in page units and is converted to view units; (10,
                        // 20) with multiplier 2 becomes (20, 40).
                        var x = (float)(touchPoint.X * AnnotationConstants.PageSizeMultiplier);
                        var y = (float)(touchPoint.Y * AnnotationConstants.PageSizeMultiplier);
                        PointF scaledPoint = new(x, y);

                        if (annotation is InkAnnotation newInkAnnotation && (existedInkAnnotation = annotationView.Annotation as InkAnnotation) != null)
                        {
                            if (newInkAnnotation.PointsCollection == existedInkAnnotation.PointsCollection)
                            {
                                // The base container's eraser returns the points left after
                                // erasing, which become the annotation's PointsCollection.
                                var points = EraseInkPoints(scaledPoint, drawableView!, eraserThickness);

                                newInkAnnotation.PointsCollection = points;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
