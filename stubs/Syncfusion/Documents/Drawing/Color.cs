// Stand-in for Syncfusion.Drawing.Color (the colour struct the report code gives to XlsIO styles).
namespace Syncfusion.Drawing;

public readonly struct Color
{
    public byte A { get; }
    public byte R { get; }
    public byte G { get; }
    public byte B { get; }

    private Color(int a, int r, int g, int b) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }

    public static Color FromArgb(int r, int g, int b) => new(255, r, g, b);
    public static Color FromArgb(int a, int r, int g, int b) => new(a, r, g, b);
    public static Color White => new(255, 255, 255, 255);
}
