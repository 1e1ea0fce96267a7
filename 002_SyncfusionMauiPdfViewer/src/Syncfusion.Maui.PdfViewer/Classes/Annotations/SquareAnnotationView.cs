namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a Square annotation view that is displayed on the PdfViewer for the Square annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view Square annotation in PDF document.
    /// </remarks>
    /// <remarks>
    ///  Initializes a new instance of the <see cref="SquareAnnotationView"/> class.
    /// </remarks>
    /// <param name="squareAnnotation">The Square annotation.</param>
    /// <param name="annotationSettings">Shape annotation settings.</param>
    internal class SquareAnnotationView(SquareAnnotation? squareAnnotation, AnnotationSettings annotationSettings) : ShapeAnnotationView(squareAnnotation, Core.Annotations.ShapeType.Rectangle, annotationSettings)
    {
    }
}
