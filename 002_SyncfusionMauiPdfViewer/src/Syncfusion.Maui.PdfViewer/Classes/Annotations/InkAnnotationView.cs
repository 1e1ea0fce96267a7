namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents an ink annotation view that is displayed on the PdfViewer for the ink annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view ink annotation in PDF document.
    /// </remarks>
    internal class InkAnnotationView : InkDrawableView, IAnnotationView
    {
        /// <summary>
        /// Holds the annotation settings.
        /// </summary>
        private AnnotationSettings? annotationSettings;

        /// <summary>
        /// Gets the original Z-Index of the view.
        /// </summary>
        internal override int OriginalZIndex => this.Annotation!.ZOrder;

        /// <summary>
        /// Gets the selector color.
        /// </summary>
        /// <value> Represents the selector color.</value>
        internal override Color SelectorColor
        {
            get
            {
                if (this.annotationSettings != null)
                {
                    if (annotationSettings.CanEdit(this.Annotation))
                        return this.annotationSettings!.Selector.Color;
                    else
                        return this.annotationSettings!.Selector.LockedColor;
                }
                else
                    return Colors.Transparent;
            }
        }

        /// <summary>
        /// Gets the color in which the view should be rendered.
        /// </summary>
        internal override Color StrokeColor => this.Annotation!.Color;

        /// <summary>
        /// Gets the opacity of the annotation.
        /// </summary>
        internal override float Opacity => this.Annotation!.Opacity;

        /// <summary>
        /// Gets the original scale of the view.
        /// </summary>
        internal override float OriginalScale => (float)AnnotationConstants.ZoomFactor;

        /// <summary>
        /// Gets the thickness of the stroke. Typically used for a line drawing view.
        /// </summary>
        internal override float StrokeThickness
        {
            get
            {
                InkAnnotation? inkAnnotation = this.Annotation as InkAnnotation;
                if (inkAnnotation!= null)
                    return (float)(inkAnnotation.BorderWidth * AnnotationConstants.PageSizeMultiplier);

                return 0;
            }
        }

        /// <summary>
        /// Gets or sets the Annotation
        /// </summary>
        public Annotation? Annotation { get; set; }       
              
        /// <summary>
        /// Initializes a new instance of the <see cref="InkAnnotationView"/> class.
        /// </summary>
        /// <param name="inkAnnotation">The ink annotation.</param>
        /// <param name="annotationSettings">Ink annotation settings.</param>
        internal InkAnnotationView(InkAnnotation inkAnnotation, AnnotationSettings annotationSettings)
            : base(inkAnnotation.BorderWidth, inkAnnotation.Opacity, inkAnnotation.Color)
        {
            // Annotation must be set before SetAutomationId, which dereferences it.
            this.IsSignature = inkAnnotation.IsSignature;
            this.Annotation = inkAnnotation;
            this.AnchorX = 0;
            this.AnchorY = 0;
            this.SetAutomationId();
            this.annotationSettings = annotationSettings;
            // The stored points are copied into new lists in view units, and the annotation's own
            // collection is left as is.
            List<List<float>> pointReference = new List<List<float>>();

            foreach (var list in inkAnnotation.PointsCollection)
            {
                var floatList = new List<float>();
                for (int i = 0; i < list.Count; i++)
                    floatList.Add((float)(list[i] * AnnotationConstants.PageSizeMultiplier));
                pointReference.Add(floatList);
            }

            this.SetPointsCollection(pointReference);
        }

        /// <summary>
        /// To set automation id for the raised annotation.
        /// </summary>
        public void SetAutomationId()
        {
            if (string.IsNullOrEmpty(AutomationId))
                AutomationId = this.Annotation!.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
        }

        /// <summary>
        /// When a dry ink view is resized, its new bounds are mapped back into page units. The
        /// stored points are transformed to fit, and the drawing is rebuilt from them.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (this.Width > 0 && this.Height > 0)
            {
                if (this.Annotation is InkAnnotation inkAnnotation)
                {
                    // The transform only happens while CanTransformPoints is true. The flag is set
                    // afterwards on every sized pass, so the first allocation only arms it.
                    if (inkAnnotation.State == InkState.Dry)
                        if(inkAnnotation.CanTransformPoints)
                        {
                            int margin = AnnotationConstants.SelectionBorderMargin;
                            double size = AnnotationConstants.PageSizeMultiplier;
                            double borderWidth = 0;
                            float zoomFactor = (float)AnnotationConstants.ZoomFactor;
                            // A zoom factor below 1 is treated as 1, so the size inflation is
                            // never scaled down.
                            if (zoomFactor < 1)
                                zoomFactor = 1;

                            if(this.Annotation is InkAnnotation ink)
                                borderWidth = ink.BorderWidth;

                            // This is half the stroke width in view units minus the selection
                            // margin. It moves the origin back and is added twice to the size. For
                            // example, border 4, multiplier 1.5 and margin 2 give 1.
                            double inflateValue = borderWidth / 2 * size - margin;
                            float x = (float)((this.Bounds.X - inflateValue) / size);
                            float y = (float)((this.Bounds.Y - inflateValue) / size);
                            // Only the size growth is scaled by the zoom factor; the origin offset
                            // is not.
                            float width1 = (float)((this.Bounds.Width + inflateValue * 2 * zoomFactor) / size);
                            float height1 = (float)((this.Bounds.Height + inflateValue*2 * zoomFactor) / size);
                            RectF rect = new RectF(x, y, width1, height1);
                            inkAnnotation.TransformInkPointsOnBoundsChange(rect);

                            // The view's point copy is rebuilt from the transformed model points,
                            // in view units.
                            List<List<float>> pointReference = new List<List<float>>();

                            foreach (var list in inkAnnotation.PointsCollection)
                            {
                                var floatList = new List<float>();
                                for (int i = 0; i < list.Count; i++)
                                    floatList.Add((float)(list[i] * AnnotationConstants.PageSizeMultiplier));
                                pointReference.Add(floatList);
                            }

                            this.SetPointsCollection(pointReference);
                            this.InvalidateDrawable();
                        }

                    // This is reached for any positive size, whether the ink is wet or dry.
                    inkAnnotation.CanTransformPoints = true;
                }
            }
        }
    }
}
