// Stand-in for Syncfusion.Maui.Core.Annotations' drawing views (InkDrawableView, ShapeDrawableView, ShapeType, BorderStyle), headless:
// the bases of the PdfViewer's ink and shape annotation views (002). They keep what they are given; nothing is drawn.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Syncfusion.Maui.PdfViewer")]

namespace Syncfusion.Maui.Core.Annotations
{
    public enum ShapeType { Line, Arrow, Rectangle, Circle, Polygon, Polyline }
    public enum BorderStyle { Solid, Cloudy }

    /// <summary>A view that draws an annotation; its subclasses give its look through the virtual members.</summary>
    internal abstract class InteractiveGraphicsView : View
    {
        protected InteractiveGraphicsView(float strokeThickness, float opacity, Color strokeColor)
        { StrokeThickness = strokeThickness; Opacity = opacity; StrokeColor = strokeColor; }
        internal virtual int OriginalZIndex => 0;
        internal virtual Color SelectorColor => Colors.Transparent;
        internal virtual Color StrokeColor { get; }
        internal new virtual float Opacity { get; }
        internal virtual float OriginalScale => 1;
        internal virtual float StrokeThickness { get; }
        /// <summary>Number of times the view was asked to redraw.</summary>
        internal int DrawCount { get; private set; }
        internal void InvalidateDrawable() => DrawCount++;
    }

    internal class InkDrawableView(float strokeThickness, float opacity, Color strokeColor) : InteractiveGraphicsView(strokeThickness, opacity, strokeColor)
    {
        internal bool IsSignature { get; set; }
        internal List<List<float>> PointsCollection { get; private set; } = new();
        internal void SetPointsCollection(List<List<float>> points) => PointsCollection = points;
    }

    internal class ShapeDrawableView(ShapeType shapeType, float strokeThickness, float opacity, Color strokeColor, Color fillColor)
        : InteractiveGraphicsView(strokeThickness, opacity, strokeColor)
    {
        internal ShapeType ShapeType { get; } = shapeType;
        internal virtual float PageMultiplier => 1;
        internal virtual Color FillColor { get; } = fillColor;
        internal float[] LinePoints { get; set; }
        internal List<PointF> PolylinePoints { get; set; }
        internal BorderStyle BorderStyle { get; set; }
    }
}
