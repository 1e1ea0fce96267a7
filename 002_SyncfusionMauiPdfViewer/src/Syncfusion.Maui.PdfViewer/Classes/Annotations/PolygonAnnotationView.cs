namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a Polygon annotation view that is displayed on the PdfViewer for the Polygon annotation.
    /// </summary>
    /// <remarks>
    /// Use to view Polygon annotation in PDF document.
    /// </remarks>
    /// <remarks>Initializes a new instance of the <see cref="PolygonAnnotationView"/> class.</remarks>
    /// <param name="polygonAnnotation">The Polygon annotation.</param>
    /// <param name="annotationSettings">Shape annotation settings</param>
    internal class PolygonAnnotationView(PolygonAnnotation? polygonAnnotation, AnnotationSettings annotationSettings) : ShapeAnnotationView(polygonAnnotation, Core.Annotations.ShapeType.Polygon, annotationSettings)
    {
    }
}
