// Stand-in for Syncfusion.Pdf (PdfDocument, its pages and their graphics), done with PDFsharp.
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        internal PdfSharp.Pdf.PdfDocument Doc { get; } = new();
        public PdfPageCollection Pages { get; }

        public PdfDocument()
        {
            DejaVuFontResolver.Install();
            Pages = new PdfPageCollection(this);
        }

        public void Save(Stream stream)
        {
            Pages.EndDrawing();
            Doc.Save(stream, false);
        }

        public void Close(bool completely) => Dispose();
        public void Dispose() { Pages.EndDrawing(); Doc.Dispose(); }
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument _document;
        private readonly List<PdfPage> _pages = new();
        internal PdfPageCollection(PdfDocument document) => _document = document;

        // A4 with 40 pt margins, as Syncfusion's default page settings.
        public PdfPage Add()
        {
            var page = _document.Doc.AddPage();
            page.Size = PageSize.A4;
            var p = new PdfPage(page);
            _pages.Add(p);
            return p;
        }

        internal void EndDrawing() { foreach (var p in _pages) p.EndDrawing(); }
    }

    public class PdfPage
    {
        private readonly PdfSharp.Pdf.PdfPage _page;
        private PdfGraphics _graphics;
        internal PdfPage(PdfSharp.Pdf.PdfPage page) => _page = page;

        public PdfGraphics Graphics => _graphics ??= new PdfGraphics(XGraphics.FromPdfPage(_page), 40);
        internal void EndDrawing() { _graphics?.Gfx.Dispose(); _graphics = null; }
    }

    // PDFsharp needs fonts from somewhere on Linux: every family is drawn with DejaVu Sans (Debian's fonts-dejavu-core).
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        private const string Dir = "/usr/share/fonts/truetype/dejavu/";

        internal static void Install()
        {
            lock (typeof(DejaVuFontResolver))
                if (GlobalFontSettings.FontResolver is null) GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            => new(isBold ? "DejaVuSans-Bold" : "DejaVuSans", false, isItalic);

        /// <summary>
        /// Only DejaVuSans.ttf and DejaVuSans-Bold.ttf under Dir are ever read, so drawing text
        /// throws where those files are absent, whereas Syncfusion's PdfStandardFont uses the
        /// built-in PDF standard fonts and needs no font file.
        /// </summary>
        public byte[] GetFont(string faceName) => File.ReadAllBytes(Path.Combine(Dir, faceName + ".ttf"));
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public class PdfGraphics
    {
        internal XGraphics Gfx { get; }
        private readonly double _margin;
        internal PdfGraphics(XGraphics gfx, double margin) { Gfx = gfx; _margin = margin; }

        // Text drawn from its top-left corner; each line of the text on a line of its own.
        public void DrawString(string s, PdfFont font, PdfBrush brush, Microsoft.Maui.Graphics.PointF point)
        {
            double y = _margin + point.Y;
            foreach (var line in (s ?? "").Replace("\r", "").Replace("\t", "    ").Split('\n'))
            {
                Gfx.DrawString(line, font.XFont, brush.XBrush, _margin + point.X, y, XStringFormats.TopLeft);
                y += font.XFont.GetHeight();
            }
        }
    }

    public enum PdfFontFamily { Helvetica }

    public abstract class PdfFont
    {
        internal XFont XFont { get; }
        public float Size => (float)XFont.Size;
        private protected PdfFont(string family, float size) { DejaVuFontResolver.Install(); XFont = new XFont(family, size); }
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size) : base(fontFamily.ToString(), size) { }
    }

    public readonly struct PdfColor
    {
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public PdfColor(byte r, byte g, byte b) { R = r; G = g; B = b; A = 255; }
    }

    public class PdfPen { public PdfColor Color { get; set; } }

    public class PdfBrush
    {
        internal XBrush XBrush { get; }
        internal PdfBrush(PdfColor c) => XBrush = new XSolidBrush(XColor.FromArgb(c.R, c.G, c.B));
    }

    public static class PdfBrushes
    {
        public static PdfBrush Black { get; } = new(new PdfColor(0, 0, 0));
    }
}

// Namespaces the app names in `using` directives without using a type from them.
namespace Syncfusion.Pdf.Grid { internal static class NamespaceMarker { } }
namespace Syncfusion.Pdf.Parsing { internal static class NamespaceMarker { } }
namespace Syncfusion.Pdf.Interactive { internal static class NamespaceMarker { } }
