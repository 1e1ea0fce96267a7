// Stand-in for Syncfusion.Drawing.SizeF and RectangleF (the geometry of Syncfusion.Pdf's loaded form fields).
namespace Syncfusion.Drawing;

public struct SizeF
{
    public float Width { get; set; }
    public float Height { get; set; }
    public SizeF(float width, float height) { Width = width; Height = height; }
}

public struct RectangleF
{
    public float X { get; set; }
    public float Y { get; set; }
    public float Width { get; set; }
    public float Height { get; set; }
    public RectangleF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
}
