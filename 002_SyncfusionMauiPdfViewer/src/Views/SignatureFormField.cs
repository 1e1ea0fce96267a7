/*
 * Wraps a loaded PDF signature field for the viewer and builds one FormWidget per widget item, or
 * a single widget from the field's own bounds when it has none, with rotation-adjusted bounds. A
 * signature is attached as an ink or stamp annotation through the Signature setter, which flags
 * the annotation and fits it into the first widget's bounds. Ink points are rescaled at once,
 * while a stamp is fitted later when its view reports a size change. The field listens to its own
 * PropertyChanged so that ReadOnly changes reach the attached annotation. Reset clears the
 * signature through the setter, while SetSignature assigns without any of these steps.
 */
namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Syncfusion.Pdf.Parsing;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Syncfusion.Pdf.Interactive;

    /// <summary>
    /// Represents a class for signature form field.
    /// </summary>
    public class SignatureFormField : FormField
    {
        #region Fields

        /// <summary>
        /// Holds the signature object.
        /// </summary>
        private object? signature;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets an associated signature object.
        /// </summary>
        internal object? AssociatedSignature { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the value indicates signature of field.
        /// </summary>
        public object? Signature
        {
            get
            {
                return this.signature;
            }

            set
            {
                // The assignment is ignored when it is the same reference or the field is read
                // only, so Reset on a read-only field keeps the current signature.
                if (this.signature != value && !ReadOnly)
                {
                    object? oldValue = this.signature;
                    if (value == null)
                    {
                        // When clearing, the previous annotation's form-field flag is switched off
                        // before the reference is dropped.
                        if (this.signature is InkAnnotation ink)
                            ink.IsFormFieldSignature = false;
                        else if (this.signature is StampAnnotation stamp)
                            stamp.IsFormFieldSignature = false;
                    }
                    this.signature = value;
                    if (this.signature != null)
                    {
                        // AssociatedSignature is updated only for non-null values, so after
                        // clearing it still refers to the last signature.
                        this.AssociatedSignature = value;
                        if(this.signature is InkAnnotation inkAnnotation)
                        {                           
                             inkAnnotation.IsSignature = true;
                             inkAnnotation.IsFormFieldSignature = true;                        
                             // ScalePointsToFitSignatureField reads this.Signature, so it must run
                             // after the backing field is assigned above.
                             ScalePointsToFitSignatureField();
                        }
                        else if(this.signature is StampAnnotation stampAnnotation)
                        {
                            stampAnnotation.IsSignature = true;
                            stampAnnotation.IsCustomStamp = true;
                            stampAnnotation.IsFormFieldSignature = true;                           
                            // Stamp fitting is left to the view's SizeChanged handler. If View is
                            // null here, no handler is attached and this setter does not fit the
                            // stamp.
                            if (stampAnnotation.View != null)
                                (stampAnnotation.View as VisualElement)!.SizeChanged += StampView_SizeChanged;
                        }
                    }

                    // Raised with both old and new values through
                    // FormFieldPropertyChangedEventArgs, including when the value is cleared to
                    // null.
                    this.OnPropertyChanged(nameof(this.Signature), oldValue, this.signature);
                }
            }
        }

        #endregion

        #region Constructor & Destructor

        private void StampView_SizeChanged(object? sender, EventArgs e)
        {

            // Fits the stamp only while its bounds location is empty, meaning X and Y are both
            // zero.
            if (this.signature is StampAnnotation s  && s.Bounds.Location.IsEmpty)
               ScaleStampSignatureToFitSiagntureField();           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureFormField"/> class.
        /// </summary>
        /// <param name="loadedSignature">Specifies the loaded signature form field.</param>
        /// <param name="pageIndex">Specifies the page index of signature form field.</param>
        internal SignatureFormField(PdfLoadedSignatureField loadedSignature, int pageIndex) : base(loadedSignature, pageIndex)
        {
            // A field without widget items uses its own bounds and the page index passed in.
            // Otherwise each item supplies its own bounds and page index.
            if (loadedSignature.Items.Count == 0)
            {
                RectF bounds = new(loadedSignature.Bounds.X, loadedSignature.Bounds.Y, loadedSignature.Bounds.Width, loadedSignature.Bounds.Height);
                // AdjustForRotation takes page width, height and rotation, so the widget bounds
                // match the rotated page.
                bounds = (RectF)ConversionUtil.AdjustForRotation(loadedSignature.Page.Size.Width, loadedSignature.Page.Size.Height, loadedSignature.Page.Rotation, bounds);
                FormWidget formWidget = new(this, bounds, pageIndex);
                formWidget.BorderColor = new Color(loadedSignature.BorderColor.R, loadedSignature.BorderColor.G, loadedSignature.BorderColor.B, loadedSignature.BorderColor.A);
                formWidget.BorderWidth = loadedSignature.BorderWidth;
                this.FormWidgets.Add(formWidget);
            }
            else
            {
                foreach (PdfLoadedSignatureItem signatureItem in loadedSignature.Items)
                {
                    RectF bounds = new(signatureItem.Bounds.X, signatureItem.Bounds.Y, signatureItem.Bounds.Width, signatureItem.Bounds.Height);
                    bounds = (RectF)ConversionUtil.AdjustForRotation(signatureItem.Page.Size.Width, signatureItem.Page.Size.Height, signatureItem.Page.Rotation, bounds);
                    FormWidget formWidget = new(this, bounds, signatureItem.PageIndex);
                    // Border color comes from the field for every item, but border width comes
                    // from each item.
                    formWidget.BorderColor = new Color(loadedSignature.BorderColor.R, loadedSignature.BorderColor.G, loadedSignature.BorderColor.B, loadedSignature.BorderColor.A);
                    formWidget.BorderWidth = signatureItem.BorderWidth;
                    this.FormWidgets.Add(formWidget);
                }
            }

            // Self-subscription so that later ReadOnly changes are copied onto whichever
            // annotation is attached.
            this.PropertyChanged += this.SignatureFormField_PropertyChanged;
        }
        #endregion

        #region Methods

        private void SignatureFormField_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Matches the name that the FormField.ReadOnly setter raises through nameof.
            if (e.PropertyName == "ReadOnly")
            {
                if (this.Signature is InkAnnotation ink)
                {
                    ink.IsOnReadOnlySignatureField = this.ReadOnly;
                }
                else
                {
                    if (this.Signature is StampAnnotation stamp)
                    {
                        stamp.IsOnReadOnlySignatureField = this.ReadOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Reset the field value to default.
        /// </summary>
        internal override void Reset()
        {
            // The base Reset in FormField has an empty body.
            base.Reset();
            // Goes through the setter, so the form-field flag is cleared and PropertyChanged is
            // raised, unless the field is read only.
            this.Signature = null;
        }

        /// <summary>
        /// Scale the points to fit with signature field.
        /// </summary>
        private void ScalePointsToFitSignatureField()
        {
            if( this.Signature is InkAnnotation inkAnnotation)
            {
                List<List<float>> collection = new();
                // Each stroke is a flat list of x,y pairs, with x at even indices and y at odd
                // ones. LINQ Min and Max throw InvalidOperationException if there are no points at
                // all.
                float minX = inkAnnotation.PointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Min();
                float minY = inkAnnotation.PointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Min();
                float maxX = inkAnnotation.PointsCollection.SelectMany(list => list.Where((x, index) => index % 2 == 0)).Max();
                float maxY = inkAnnotation.PointsCollection.SelectMany(list => list.Where((y, index) => index % 2 != 0)).Max();
                // Shifts every point in place so the ink's bounding box starts at the origin.
                foreach (List<float> linePoints in inkAnnotation.PointsCollection)
                {
                    for (int i = 0; i < linePoints.Count; i += 2)
                    {
                        linePoints[i] -= minX;
                        linePoints[i + 1] -= minY;
                    }
                }
                Rect sourceRect = new(0, 0, maxX - minX, maxY - minY);
                Rect targetRect = (Rect)(this.FormWidgets[0].Bounds);
                // Letterboxes the ink into the widget. Example: a 200x50 target (ratio 4) and a
                // 100x50 source (ratio 2) take the first branch, giving height 50, width 100, and
                // x offset by (200-100)/2 = 50.
                float targetAspectRatio = (float)(targetRect.Width / targetRect.Height);
                float sourceAspectRatio = (float)(sourceRect.Width / sourceRect.Height);
                double x = 0;
                double y = 0;
                double width = 0;
                double height = 0;
                if (targetAspectRatio > sourceAspectRatio)
                {
                    height = targetRect.Height;
                    width = targetRect.Height * sourceAspectRatio;
                    y = targetRect.Y;
                    x = targetRect.X + (targetRect.Width - width) / 2;
                }
                else
                {
                    // The target is relatively taller or equal, so width fills the target and the
                    // height is centered vertically.
                    width = targetRect.Width;
                    height = targetRect.Width / sourceAspectRatio;
                    x = targetRect.X;
                    y = targetRect.Y + (targetRect.Height - height) / 2;
                }
                // Insets the fitted rectangle by 0.5 on each side, so width and height shrink by
                // 1.
                Rect newRect = new(x + 0.5, y + 0.5, width - 1, height - 1);
                // Example: a 100x50 source and a 99x49 newRect give scaleX 0.99 and scaleY 0.98.
                float scaleX = (float)(newRect.Width / sourceRect.Width);
                float scaleY = (float)(newRect.Height / sourceRect.Height);
                for (int i = 0; i < inkAnnotation.PointsCollection.Count; i++)
                {
                    List<float> points = inkAnnotation.PointsCollection[i];
                    List<float> newPoints = new();
                    for (int j = 0; j < points.Count; j += 2)
                    {
                        // sourceRect.X and Y are zero after the shift, so each point is scaled and
                        // then offset by the newRect origin.
                        float newX = (float)((points[j] - sourceRect.X) * scaleX + newRect.X);
                        float newY = (float)((points[j + 1] - sourceRect.Y) * scaleY + newRect.Y);
                        newPoints.Add(newX);
                        newPoints.Add(newY);
                    }
                    collection.Add(newPoints);
                }
                // Replaces the whole collection with the newly built lists rather than editing the
                // shifted lists further.
                inkAnnotation.PointsCollection = collection;
            }
        }

        private void ScaleStampSignatureToFitSiagntureField()
        {
            if (this.Signature is StampAnnotation stampAnnotation)
            {
                // Only the stamp's BoundingBox size is used. The result is written to
                // SignatureBounds and the bounding box itself is left unchanged.
                Rect sourceRect = new(0, 0, stampAnnotation.BoundingBox.Width, stampAnnotation.BoundingBox.Height);
                Rect targetRect = (Rect)(this.FormWidgets[0].Bounds);
                float targetAspectRatio = (float)(targetRect.Width / targetRect.Height);
                float sourceAspectRatio = (float)(sourceRect.Width / sourceRect.Height);

                double x1 = 0;
                double y1 = 0;
                double width = 0;
                double height = 0;

                // Uses the same letterboxing rule as the ink path: match the limiting dimension
                // and center along the other.
                if (targetAspectRatio > sourceAspectRatio)
                {
                    height = targetRect.Height;
                    width = targetRect.Height * sourceAspectRatio;
                    y1 = targetRect.Y;
                    x1 = targetRect.X + (targetRect.Width - width) / 2;
                }
                else
                {
                    width = targetRect.Width;
                    height = targetRect.Width / sourceAspectRatio;
                    x1 = targetRect.X;
                    y1 = targetRect.Y + (targetRect.Height - height) / 2;
                }
                // Uses the same half-unit inset as the ink path, converted to float for
                // SignatureBounds.
                stampAnnotation.SignatureBounds = new((float)(x1 + 0.5), (float)(y1 + 0.5), (float)(width - 1), (float)(height - 1));              
            }
        }

        /// <summary>
        /// Assigns the backing field directly, skipping the setter's ReadOnly check, annotation
        /// flags, scaling and PropertyChanged.
        /// </summary>
        internal void SetSignature(Annotation signature)
        {
            this.signature = signature;
            this.AssociatedSignature = signature;
        }
        #endregion
    }
}
