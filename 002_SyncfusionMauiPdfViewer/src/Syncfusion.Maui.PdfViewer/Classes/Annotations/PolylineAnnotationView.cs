namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a Polyline annotation view that is displayed on the PdfViewer for the Polyline annotation.
    /// </summary>
    ///     /// <remarks>
    /// Use to view Polyline annotation in PDF document.
    /// </remarks>
    /// <remarks>
    ///  Initializes a new instance of the <see cref="PolylineAnnotationView"/> class.
    /// </remarks>

    /// <param name="polyLineAnnotation">The Polyline annotation.</param>
    /// <param name="annotationSettings">Shape annotation settings.</param>
    internal class PolylineAnnotationView(PolylineAnnotation? polyLineAnnotation, AnnotationSettings annotationSettings) : ShapeAnnotationView(polyLineAnnotation, Core.Annotations.ShapeType.Polyline, annotationSettings)
    {
    }
}
