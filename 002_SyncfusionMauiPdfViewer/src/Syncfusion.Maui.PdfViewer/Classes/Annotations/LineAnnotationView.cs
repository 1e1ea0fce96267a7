namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a Line annotation view that is displayed on the PdfViewer for the Line annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view Line annotation in PDF document.
    /// </remarks>
    /// /// <remarks>Initializes a new instance of the <see cref="LineAnnotationView"/> class.</remarks>
    /// <param name="lineAnnotation">The Line annotation.</param>
    /// <param name="shapeType">The type of the shape annotation.</param>
    /// <param name="annotationSettings">Shape annotation settings.</param>
    internal class LineAnnotationView(LineAnnotation? lineAnnotation, Core.Annotations.ShapeType shapeType, AnnotationSettings? annotationSettings) : ShapeAnnotationView(lineAnnotation, shapeType, annotationSettings)
    {
    }
}
