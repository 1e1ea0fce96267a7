// Stand-in for the viewer's own annotation model, absent from 002: Annotation and its kinds (ink, stamp, shapes; their border style is Core's), InkState,
// AnnotationSettings (selector colours, lock), IAnnotationView and AnnotationConstants; only the members the form fields
// (src/Views) and the ink/shape annotation views (src/.../Classes/Annotations) use.
namespace Syncfusion.Maui.PdfViewer
{
    internal static class AnnotationConstants
    {
        /// <summary>
        /// Static and shared by every annotation view. Both start at 1, which leaves sizes unscaled
        /// until they are changed.
        /// </summary>
        internal static double PageSizeMultiplier { get; set; } = 1;
        internal static double ZoomFactor { get; set; } = 1;
        /// <summary>
        /// Extra space, in the same units as the bounds, kept between an annotation and its
        /// selection border.
        /// </summary>
        internal const int SelectionBorderMargin = 4;
    }

    internal interface IAnnotationView { }

    internal enum InkState { Wet, Dry }

    public abstract class Annotation
    {
        public RectF Bounds { get; set; }
        public Color Color { get; set; } = Colors.Black;
        public Color FillColor { get; set; } = Colors.Transparent;
        public float Opacity { get; set; } = 1;
        public bool IsLocked { get; set; }
        internal int ZOrder { get; set; }
        internal object? View { get; set; }
        internal bool IsSignature { get; set; }
        internal bool IsFormFieldSignature { get; set; }
        internal bool IsOnReadOnlySignatureField { get; set; }
    }

    public class InkAnnotation : Annotation
    {
        public float BorderWidth { get; set; } = 2;
        /// <summary>
        /// Each inner list is one stroke stored as flat coordinates, x at even indices and y at odd
        /// ones, as the transform below reads them.
        /// </summary>
        public List<List<float>> PointsCollection { get; set; } = new();
        /// <summary>
        /// Ink starts Dry.
        /// </summary>
        internal InkState State { get; set; } = InkState.Dry;
        internal bool CanTransformPoints { get; set; }

        /// <summary>Moves and scales the points into the new bounds.</summary>
        internal void TransformInkPointsOnBoundsChange(RectF bounds)
        {
            // All strokes are flattened so that a single bounding box is computed over every
            // point. Fewer than two values gives no point to work with, and nothing is moved.
            var all = PointsCollection.SelectMany(l => l).ToList();
            if (all.Count < 2) return;
            float minX = all.Where((_, i) => i % 2 == 0).Min(), minY = all.Where((_, i) => i % 2 != 0).Min();
            float w = all.Where((_, i) => i % 2 == 0).Max() - minX, h = all.Where((_, i) => i % 2 != 0).Max() - minY;
            foreach (var l in PointsCollection)
                for (int i = 0; i + 1 < l.Count; i += 2)
                {
                    // Each coordinate is mapped linearly from the old box to the new one. Example:
                    // points (0,0) and (10,20) into bounds X=100, Y=50, W=20, H=40 give (100,50)
                    // and (120,90). A zero width or height puts every point on bounds.X or
                    // bounds.Y.
                    l[i] = bounds.X + (w > 0 ? (l[i] - minX) * bounds.Width / w : 0);
                    l[i + 1] = bounds.Y + (h > 0 ? (l[i + 1] - minY) * bounds.Height / h : 0);
                }
        }
    }

    public class StampAnnotation : Annotation
    {
        internal bool IsCustomStamp { get; set; }
        internal RectF BoundingBox { get; set; }
        internal RectF SignatureBounds { get; set; }
    }

    public abstract class ShapeAnnotation : Annotation
    {
        public float BorderWidth { get; set; } = 1;
    }

    public class LineAnnotation : ShapeAnnotation { public float[] Points { get; set; } = new float[4]; }
    public class PolylineAnnotation : ShapeAnnotation { public List<PointF> Points { get; set; } = new(); }
    public class PolygonAnnotation : ShapeAnnotation
    {
        public List<PointF> Points { get; set; } = new();
        public Core.Annotations.BorderStyle BorderStyle { get; set; }
    }
    public class SquareAnnotation : ShapeAnnotation { public Core.Annotations.BorderStyle BorderStyle { get; set; } }

    public class SelectorSettings
    {
        /// <summary>
        /// Default selector colours: one for editable annotations and gray for locked ones.
        /// </summary>
        public Color Color { get; set; } = Color.FromArgb("#0078D7");
        public Color LockedColor { get; set; } = Colors.Gray;
    }

    public class AnnotationSettings
    {
        public SelectorSettings Selector { get; } = new();
        public bool IsLocked { get; set; }
        /// <summary>
        /// The property pattern fails on null, so this is false for a null annotation, for a locked
        /// annotation, or when the whole settings object is locked.
        /// </summary>
        internal bool CanEdit(Annotation? annotation) => !IsLocked && annotation is { IsLocked: false };
    }
}
