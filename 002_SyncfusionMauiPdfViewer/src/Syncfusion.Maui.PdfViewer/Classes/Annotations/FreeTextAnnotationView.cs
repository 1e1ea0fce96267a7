using System.ComponentModel;
using Microsoft.Maui.Graphics.Platform;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a free text annotation view that is displayed on the PdfViewer for the free text annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view free text annotation in PDF document.
    /// </remarks>
    internal class FreeTextAnnotationView : FreeTextView, IAnnotationView
    {
        /// <summary>
        /// Store the free text annotation.
        /// </summary>
        private FreeTextAnnotation? freeText;

        /// <summary>
        /// Store the free text as label.
        /// </summary>
        private Label? freeTextLabel;

        /// <summary>
        /// Hold the border.
        /// </summary>
        private Border? border;

        /// <summary>
        /// Store frame.
        /// </summary>
        private Frame? frame;

        /// <summary>
        /// Store viewport manager.
        /// </summary>
        private ViewportManager? viewportManager;

        /// <summary>
        /// Holds the annotation settings.
        /// </summary>
        private AnnotationSettings? annotationSettings;

        /// <summary>
        /// Gets or sets the Annotation
        /// </summary>
        public Annotation? Annotation { get; set; }

        /// <summary>
        /// Gets the selector color.
        /// </summary>
        /// <value> Represents the selector color.</value>
        internal override Color SelectorColor
        {
            get
            {                
                // With no settings the selector is transparent. Otherwise an editable annotation
                // uses the selector colour and a locked one uses the locked colour.
                if (this.annotationSettings == null)
                    return Colors.Transparent;
                else if (annotationSettings.CanEdit(this.Annotation))
                    return annotationSettings!.Selector.Color;
                else
                    return annotationSettings!.Selector.LockedColor;
            }
        }      

        /// <summary>
        /// Gets the opacity of the annotation.
        /// </summary>
        internal override float Opacity => this.Annotation!.Opacity;

        /// <summary>
        /// Gets the original Z-Index of the view.
        /// </summary>
        internal override int OriginalZIndex => this.Annotation!.ZOrder;

        /// <summary>
        /// Gets the original scale of the view.
        /// </summary>
        internal override float OriginalScale => (float)AnnotationConstants.ZoomFactor;

        /// <summary>
        /// Initializes a new instance of the <see cref="FreeTextAnnotationView"/> class.
        /// </summary>
        /// <param name="freeTextAnnotation">The free text annotation.</param>
        /// <param name="annotationSettings">Text annotation settings.</param>
        /// <param name="manager">Pdf document viewport manager.</param> 
        internal FreeTextAnnotationView(FreeTextAnnotation freeTextAnnotation, AnnotationSettings annotationSettings, ViewportManager manager)
        {
            // Anchoring at the top-left corner makes scale and rotation on this view apply from
            // its origin, not its centre.
            this.AnchorX = 0;
            this.AnchorY = 0;
            this.viewportManager = manager;
            this.freeText = freeTextAnnotation;
            this.Annotation = freeTextAnnotation;
            // SetAutomationId reads Annotation through a null-forgiving access, so it must run
            // after Annotation is assigned.
            this.SetAutomationId();            
            this.annotationSettings = annotationSettings;
            // This runs last because building the label, border and frame reads Annotation.
            this.CreateFreeTextAnnotation();
        }

        /// <summary>
        /// Create free text annotation.
        /// </summary>
        private void CreateFreeTextAnnotation()
        {
            // An annotation that is not free text builds nothing, and the view stays empty.
            FreeTextAnnotation? freeText = this.Annotation as FreeTextAnnotation;           
            if (freeText is null)
            {  
                return;
            }      
                        
            // The font size is stored in page units. Multiplying by PageSizeMultiplier gives view
            // units, and GetLabel may scale it again by the zoom factor.
            this.freeTextLabel = this.GetLabel(freeText.Text, freeText.FontSize * AnnotationConstants.PageSizeMultiplier, "Helvetica", this.Annotation.Color);
            this.InitializeBorder(freeText);            
            this.InitializeFrame();
            // A newly added annotation that has not yet been committed to a label opens straight
            // into an editor. Every other case shows the read-only label.
            if (freeText.IsNewlyAdded && !freeText.IsChangedToLabel)
            {
                this.CreateEditorForEditMode();
            }
            else
            {
                this.AddRotatedFreeTextAnnotation(freeText);                              
            }            
        }

        /// <summary>
        /// Creates a label that displays the free text, scaled by the zoom factor.
        /// </summary>
        /// <param name="text">Text for the Label.</param>
        /// <param name="fontSize">Font Size for the Text.</param>
        /// <param name="fontFamily">FontFamily for the FontFamily.</param>
        /// <param name="textColor">TextColor for the Label.</param>
        /// <returns>Returns the label.</returns>
        internal Label GetLabel(string text, double fontSize, string fontFamily, Color textColor)
        {           
            // Sizes follow the zoom factor only when it is above 1. At 1 or below they stay
            // unscaled. With zoom 2, a font size of 12 becomes 24; with zoom 0.5 it stays 12.
            double scaleFactor = 1;
            if (this.OriginalScale > 1)
            {
               scaleFactor = AnnotationConstants.ZoomFactor;
            }
            else
            {
               scaleFactor = 1;
            }
            
            Label freeTextLabelDisplay = new Label
            {
                Text = text,
                TextColor = textColor,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = fontSize * scaleFactor,
                FontFamily = fontFamily,                
                VerticalTextAlignment = TextAlignment.Start,
                Padding = new Thickness(9 * scaleFactor, 7 * scaleFactor, 2 * scaleFactor, 7 * scaleFactor),
                LineHeight = 1.325,
            };
            
            return freeTextLabelDisplay;
        }

        /// <summary>
        /// Initializes the border of the freetext annotation.
        /// </summary>
        /// <param name="freeTextAnnotation">freeTextAnnotation The freeTextAnnotation.</param>
        private void InitializeBorder(FreeTextAnnotation freeTextAnnotation)
        {
           
            double scaleFactor = 1;
            if (this.OriginalScale > 1)
            {
                scaleFactor = AnnotationConstants.ZoomFactor;
            }
            else
            {
                scaleFactor = 1;
            }

            // This keeps the selection margin plus the selection border thickness clear around the
            // border on every side, scaled like the text.
            Thickness margin = (Thickness)((AnnotationConstants.SelectionBorderMargin + AnnotationConstants.SelectionBorderThickness) * scaleFactor);

            this.border = new Border
            {
                Padding = 0,
                Stroke = freeTextAnnotation.BorderColor,        
                Opacity = this.Annotation!.Opacity,
                StrokeThickness = freeTextAnnotation.BorderWidth * AnnotationConstants.PageSizeMultiplier * scaleFactor,                   
                Margin = margin,
                Rotation = freeTextAnnotation.FreeTextRotation
            };
        }

        /// <summary>
        /// Create new frame for freetext annotation.
        /// </summary>
        private Frame GetNewFrame()
        {
            // Giving the outline the fill colour blends the frame edge into its background.
            Frame frame = new Frame
            {
                BorderColor = this.Annotation!.FillColor,
                BackgroundColor = this.Annotation.FillColor,
                HorizontalOptions = LayoutOptions.Fill,
                CornerRadius = 0,
                Padding = 0,                
                HasShadow = false,
            };

            return frame;
        }

        /// <summary>
        /// Initializes frame for freetext annotation.
        /// </summary>
        private void InitializeFrame()
        {
            this.frame = this.GetNewFrame();
        }       

        /// <summary>
        /// Adds rotated free text annotation.
        /// </summary>
        /// <param name="freeTextAnnotation">freeTextAnnotation The freeTextAnnotation.</param>
        private void AddRotatedFreeTextAnnotation(FreeTextAnnotation freeTextAnnotation)
        {
            // If either the border or the frame is missing, nothing is added to the view.
            if (this.border is not null && this.frame is not null)
            {
                // The nesting is always border, then frame, then label.
                this.border.Content = this.frame;
                this.frame.Content = this.freeTextLabel;

                // At 90 or 270 degrees the rendered box has its width and height swapped. The
                // border is laid out with swapped dimensions and shifted so it keeps the centre of
                // the original bounding box.
                if (freeTextAnnotation.FreeTextRotation == 90 || freeTextAnnotation.FreeTextRotation == 270)
                {
                    double boundsX = 0;
                    double boundsY = 0;
                    double height = 0;
                    double width = 0;
                    
                    if (freeTextAnnotation.BoundingBox.Width > freeTextAnnotation.BoundingBox.Height)
                    {
                        // For a box 100 wide and 40 high, the offset is (30, -30) in page units.
                        // The resulting 40 by 100 box keeps the centre at (50, 20).
                        boundsX = (freeTextAnnotation.BoundingBox.Width - freeTextAnnotation.BoundingBox.Height) / 2;
                        boundsY = -(freeTextAnnotation.BoundingBox.Width - freeTextAnnotation.BoundingBox.Height) / 2;
                    }
                    else
                    {
                        boundsX = -(freeTextAnnotation.BoundingBox.Height - freeTextAnnotation.BoundingBox.Width) / 2;
                        boundsY = (freeTextAnnotation.BoundingBox.Height - freeTextAnnotation.BoundingBox.Width) / 2;
                    }

                    if (freeTextAnnotation.FreeTextRotation == 90 || freeTextAnnotation.FreeTextRotation == 270)
                    {
                        double margin = 0 - AnnotationConstants.SelectionBorderMargin;
                        // The swapped sizes are converted to view units and grow by twice the
                        // selection border margin.
                        height = freeTextAnnotation.BoundingBox.Width * AnnotationConstants.PageSizeMultiplier - 2 * margin;
                        width = freeTextAnnotation.BoundingBox.Height * AnnotationConstants.PageSizeMultiplier - 2 * margin;
                        this.Children.Add(this.border);
                        AbsoluteLayout.SetLayoutBounds(this.border, new Rect(boundsX * AnnotationConstants.PageSizeMultiplier, boundsY * AnnotationConstants.PageSizeMultiplier, width, height));
                    }
                }
                else
                {
                    // For other angles the border keeps its natural layout and relies on its own
                    // Rotation.
                    this.Children.Add(this.border);
                }
            }
        }

        /// <summary>
        /// Handle completed event of free text editor.
        /// </summary>        
        private void FreeTextEditor_Completed(object? sender, EventArgs e)
        {
            // This only acts while the frame still hosts an editor. Once the label has replaced
            // the editor, a repeated Completed does nothing.
            if (this.border is not null && this.freeText is not null && this.border.Content is Frame frame && frame.Content is Editor editor)
            {
                // These flags mark the annotation as committed, so later rebuilds show a label and
                // the size is recalculated.
                this.freeText.IsChangedToLabel = true;
                this.freeText.IsAutoResizeRequired = true;
                this.freeText.Text = editor.Text;
                double scaleFactor = 1;
                if (this.OriginalScale > 1)
                {
                    scaleFactor = AnnotationConstants.ZoomFactor;
                }
                else
                {
                    scaleFactor = 1;
                }

                // The editor's font size already includes the zoom factor. It is divided out
                // because GetLabel applies it again. At zoom 2 an editor font of 24 passes 12 and
                // the label ends up at 24.
                Label freeTextLabel = this.GetLabel(editor.Text, editor.FontSize / scaleFactor, editor.FontFamily, editor.TextColor);
                // The existing frame is reused, so its fill colour carries over to the label.
                Frame labelFrame = this.CreateFrameForLabel(freeTextLabel, frame);

                this.border.Padding = 0;
                this.border.Content = labelFrame;

                // Unsubscribing keeps the discarded editor from calling back into this view.
                editor.Completed -= this.FreeTextEditor_Completed;
            }
        }

        /// <summary>
        /// Sets the bounds of the PDF free text annotation view silently.
        /// </summary>
        /// <param name="bounds">The new bounds for the PDF free text annotation view.</param>
        /// <remarks>
        /// Setting the bounds silently means that no property changed events are triggered.
        /// This method is typically used internally to update the view's dimensions and position
        /// without triggering UI updates.
        /// </remarks>
        internal void SetBoundsSilently(Rect bounds)
        {
            this.Annotation!.SetBounds(bounds);
        }

        /// <summary>
        /// Gets constraint text size.
        /// </summary>
        /// <param name="textView">Free text editor</param>
        /// <returns>Returns text editor size within constraint.</returns>
        internal Rect GetConstraintTextBounds(View textView)
        {
            Rect textBounds         = this.GetBoundsForAutoResize(textView);
            // PageNumber is one-based while the page bounds list is indexed from zero.
            Rect pageBounds         = viewportManager?.PagesBoundsInfo?[freeText!.PageNumber - 1] ?? default(Rect);
            // Page bounds are in view units. They are divided back into page units so they can be
            // compared with the text bounds.
            double pageWidth        = pageBounds.Width  / AnnotationConstants.PageSizeMultiplier;
            double pageHeight       = pageBounds.Height / AnnotationConstants.PageSizeMultiplier;
            Rect autoResizedBounds  = textBounds;

            // This trims the height so the bottom edge stops at the page edge, leaving the
            // position unchanged. Y 700 with height 150 on a 792-high page gives height 92.
            if (autoResizedBounds.Bottom > pageHeight)
                autoResizedBounds.Height -= autoResizedBounds.Bottom - pageHeight;

            // The width is trimmed the same way against the right page edge.
            if (autoResizedBounds.Right > pageWidth)
                autoResizedBounds.Width -= autoResizedBounds.Right - pageWidth;

            return autoResizedBounds;
        }

        /// <summary>
        /// Create frame for the label
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="frame">Frame</param>
        /// <returns>Return frame.</returns>
        private Frame CreateFrameForLabel(Label label, Frame frame)
        {
            frame.Content = label;
            frame.CornerRadius = 0;
            frame.Padding = 0;
            frame.HorizontalOptions = LayoutOptions.Fill;            
            frame.BorderColor = frame.BackgroundColor;            
            return frame;
        }

        /// <summary>
        /// Called to auto resize FreeText.
        /// </summary>
        /// <param name="pageBounds">The PageBounds.</param>
        /// <param name="textBounds">The textBounds.</param>
        internal void AutoResizeFreeText(Rect pageBounds, Rect textBounds)
        {
            double pageWidth = pageBounds.Width / AnnotationConstants.PageSizeMultiplier;
            double pageHeight = pageBounds.Height / AnnotationConstants.PageSizeMultiplier;
            Rect autoResizedBounds = textBounds;

            if (autoResizedBounds.Bottom > pageHeight)
                autoResizedBounds.Height = autoResizedBounds.Height - (autoResizedBounds.Bottom - pageHeight);

            if (autoResizedBounds.Right > pageWidth)
                autoResizedBounds.Width = autoResizedBounds.Width - (autoResizedBounds.Right - pageWidth);
            
            // The clamped result is written to the annotation, and the annotation is marked as
            // committed to a label.
            this.freeText!.Bounds = autoResizedBounds;
            this.freeText.IsChangedToLabel = true;
        }

        /// <summary>
        /// Calculate the bounds in editor.
        /// </summary>
        /// <param name="editor">editor/textview.</param>
        /// <returns>Return rect.</returns>
        internal Rect GetBoundsForAutoResize(View editor)
        {
            if (this.border is not null)
            {
                double scaleFactor = 1;
                if (this.OriginalScale > 1)
                {
                    scaleFactor = AnnotationConstants.ZoomFactor;
                }
                else
                {
                    scaleFactor = 1;
                }

                Rect bounds = new Rect();
                double autoResizeFactor = 1;

                // Infinite constraints measure the text at its unconstrained natural size.
                var sizeRequest = editor.Measure(double.PositiveInfinity, double.PositiveInfinity);
                // Dividing out both the page multiplier and the zoom factor converts the
                // measurement into page units.
                double height = sizeRequest.Request.Height / (AnnotationConstants.PageSizeMultiplier * scaleFactor);
                double contentWidth = sizeRequest.Request.Width / (AnnotationConstants.PageSizeMultiplier * scaleFactor);
                
                // The width always stays that of the annotation. When the text is wider, the
                // height grows by the same ratio so the wrapped text still fits. Content 200 wide
                // in a 100-wide box with height 14 gives a factor of 2 and height 28.
                if (contentWidth > this.freeText!.Bounds.Width)
                {
                    autoResizeFactor = contentWidth / this.freeText.Bounds.Width;
                }

                bounds.Width = this.freeText.Bounds.Width;
                // The height never drops below 28. A computed 30 is kept, and 15 becomes 28.
                bounds.Height = (height * autoResizeFactor) > 28 ? (height * autoResizeFactor) : 28;
                bounds.X = this.freeText.Bounds.X;
                bounds.Y = this.freeText.Bounds.Y;
                return bounds;
            }

            // Without a border there is nothing to size against, so an empty rectangle is
            // returned.
            return Rect.Zero;
        }

        /// <summary>
        /// Create editor for edit mode.
        /// </summary>
        private void CreateEditorForEditMode()
        {
            FreeTextAnnotation? freeText = this.Annotation as FreeTextAnnotation;
            if (freeText != null && this.border != null && this.frame != null)
            {
                double scaleFactor = 1;
                if (this.OriginalScale > 1)
                {
                    scaleFactor = AnnotationConstants.ZoomFactor;
                }
                else
                {
                    scaleFactor = 1;
                }

                this.frame.Padding = new Thickness(-3, -3, -1, -4);
                var freeTextEditor = new CustomizedEditor()
                {
                    Text = freeText.Text,
                    TextColor = this.Annotation.Color,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,                    
                    FontSize = freeText.FontSize * AnnotationConstants.PageSizeMultiplier * scaleFactor,
                    FontFamily = "Helvetica",
                    AutoSize = EditorAutoSizeOption.TextChanges,
                };
                
                // The ParentChanged handler retries focus after a delay, because the immediate
                // Focus call below may not take.
                freeTextEditor.ParentChanged += FreeTextEditor_ParentChanged;
                freeTextEditor.Completed += this.FreeTextEditor_Completed;
                this.frame.BorderColor = freeText.FillColor;
                freeTextEditor.Background = freeText.FillColor;
                this.frame.Content = freeTextEditor;
                this.border.Content = this.frame;
                this.Children.Add(this.border);
                _ = freeTextEditor.Focus();                
            }
        }

        /// <summary>
        /// Called after after freetext editor presenting.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The eventargs.</param>        
        private async void FreeTextEditor_ParentChanged(object? sender, EventArgs e)
        {
            // Delay to focus editor because on Catalyst platform the editor will not get focused on initial view loading.
            await Task.Delay(30);
            Editor? editor = sender as Editor;
            // Focus is only requested if the editor is still attached after the delay, since it
            // may be removed while waiting.
            if (editor is not null && editor.Parent is not null)
            {
                _ = editor.Focus();
            }
        }

        /// <summary>
        /// To set automation id for the raised annotation.
        /// </summary>
        public void SetAutomationId()
        {
            // An id already set elsewhere is kept. Otherwise the id is the type name without its
            // namespace prefix, such as "FreeTextAnnotation".
            if (string.IsNullOrEmpty(AutomationId))
                AutomationId = this.Annotation!.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
        }
    }
}
