namespace Syncfusion.Maui.PdfViewer
{
    using Syncfusion.Maui.Core.Annotations;

    /// <summary>
    /// Represents a Shape annotation view that is displayed on the PdfViewer for the Shape annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view Shape annotation in PDF document.
    /// </remarks>
    internal class ShapeAnnotationView : ShapeDrawableView, IAnnotationView
    {
        /// <summary>
        /// Holds the annotation settings.
        /// </summary>
        private AnnotationSettings? annotationSettings;
        #region Properties

        /// <summary>
        /// Gets a value of the page multiplier.
        /// </summary>
        internal override float PageMultiplier => (float)AnnotationConstants.PageSizeMultiplier;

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
        /// Gets the original Z-Index of the view.
        /// </summary>
        internal override int OriginalZIndex => this.Annotation!.ZOrder;

        /// <summary>
        /// Gets the color of the stroke in which the view should be rendered.
        /// </summary>
        internal override Color StrokeColor => this.Annotation!.Color;

        /// <summary>
        /// Gets the opacity of the annotation.
        /// </summary>
        internal override float Opacity => this.Annotation!.Opacity;
        internal override Color FillColor => this.Annotation!.FillColor;

        /// <summary>
        /// Gets the thickness of the stroke. Typically used for a shape drawing view.
        /// </summary>
        internal override float StrokeThickness
        {
            get
            {
                // An annotation that is not a shape annotation reports a stroke of 0.
                ShapeAnnotation? shapeAnnotation = this.Annotation as ShapeAnnotation;
                if (shapeAnnotation != null)
                    return (float)(shapeAnnotation.BorderWidth * AnnotationConstants.PageSizeMultiplier);

                return 0;
            }
        }

        /// <summary>
        /// Gets the original scale of the view.
        /// </summary>
        internal override float OriginalScale => (float)AnnotationConstants.ZoomFactor;

        /// <summary>
        /// Gets or sets the Annotation
        /// </summary>
        public Annotation? Annotation { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeAnnotationView"/> class.
        /// </summary>
        /// <param name="shapeAnnotation">The shape annotation.</param>
        /// <param name="shapeType">The type of Shape.</param>
        /// <param name="annotationSettings">Shape annotation settings.</param>
        internal ShapeAnnotationView(
            ShapeAnnotation? shapeAnnotation,
            Core.Annotations.ShapeType shapeType,
            AnnotationSettings? annotationSettings)
            : base(
                shapeType,
                shapeAnnotation!.BorderWidth,
                shapeAnnotation.Opacity,
                shapeAnnotation.Color,
                shapeAnnotation.FillColor)
        {
            // The base call reads the annotation's properties, so a null annotation throws there.
            // Annotation is assigned before SetAutomationId reads it.
            this.Annotation = shapeAnnotation;
            this.AnchorX = 0;
            this.AnchorY = 0;
            this.SetAutomationId();
            this.annotationSettings = annotationSettings;
            // All point data is converted from page units to view units with this multiplier.
            double scale = AnnotationConstants.PageSizeMultiplier;
            if (shapeAnnotation is LineAnnotation line)
            {
                // A line is stored flat as x1, y1, x2, y2, so Points must hold at least four
                // values.
                this.LinePoints = new float[]
                 {
                    (float)(line.Points[0] * scale), (float)(line.Points[1] * scale), (float)(line.Points[2] * scale), (float)(line.Points[3] * scale)
                 };
            }
            else if (shapeAnnotation is PolylineAnnotation polyline)
            {
                // Each polyline vertex is scaled into view units. No border style is set, so the
                // base default applies.
                var points = new List<PointF>();
                for (int i = 0; i < polyline?.Points.Count; i++)
                {
                    points.Add(new PointF((float)(polyline.Points[i].X * scale), (float)(polyline.Points[i].Y * scale)));
                }

                this.PolylinePoints = points;
            }
            else if (shapeAnnotation is PolygonAnnotation polygon)
            {
                // A polygon takes its border style and also sets PolylinePoints with its scaled
                // vertices.
                this.BorderStyle = ConvertBorderStyle(polygon.BorderStyle);
                if (polygon is not null)
                {
                    var points = new List<PointF>();
                    for (int i = 0; i < polygon?.Points.Count; i++)
                    {
                        points.Add(new PointF((float)(polygon.Points[i].X * scale), (float)(polygon.Points[i].Y * scale)));
                    }

                    this.PolylinePoints = points;
                }
            }
            else if (shapeAnnotation is SquareAnnotation square)
            {
                // A square only gets its border style here.
                this.BorderStyle = ConvertBorderStyle(square.BorderStyle);
            }
        }

        /// <summary>
        /// To convert border style.
        /// </summary>
        /// <param name="borderStyle">border syle</param>
        /// <returns>return the border style.</returns>
        internal Core.Annotations.BorderStyle ConvertBorderStyle(BorderStyle borderStyle)
        {
            // Any style other than Solid or Cloudy falls back to Solid.
            Core.Annotations.BorderStyle bs = Core.Annotations.BorderStyle.Solid;
            switch (borderStyle)
            {
                case BorderStyle.Solid:
                    bs = Core.Annotations.BorderStyle.Solid;
                    break;
                case BorderStyle.Cloudy:
                    bs = Core.Annotations.BorderStyle.Cloudy;
                    break;
            }

            return bs;
        }

        /// <summary>
        /// To set automation id for the raised annotation.
        /// </summary>
        public void SetAutomationId()
        {
            // The null-conditional access leaves AutomationId unset when there is no annotation,
            // instead of throwing.
            if (string.IsNullOrEmpty(AutomationId))
                AutomationId = this.Annotation?.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
        }
        #endregion
    }
}
