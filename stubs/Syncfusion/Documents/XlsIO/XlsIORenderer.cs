// Stand-in for Syncfusion.XlsIORenderer (workbook to PDF): draws each sheet's used cells as a grid of text with PDFsharp.
using ClosedXML.Excel;
using PdfSharp;
using PdfSharp.Drawing;
using Syncfusion.Pdf;
using Syncfusion.XlsIO;

namespace Syncfusion.XlsIORenderer;

public class XlsIORenderer
{
    private const double PxToPt = 0.75;

    public PdfDocument ConvertToPDF(IWorkbook workbook)
    {
        var pdf = new PdfDocument();
        foreach (var ws in ((WorkbookImpl)workbook).Xl.Worksheets) DrawSheet(pdf.Doc, ws);
        return pdf;
    }

    // The sheet's page setup gives orientation and margins; the used area is scaled to the page width
    // and cut into pages between rows.
    private static void DrawSheet(PdfSharp.Pdf.PdfDocument doc, IXLWorksheet ws)
    {
        var (lastRow, lastCol) = UsedExtent(ws);
        var colX = new double[lastCol + 2];
        for (int c = 1; c <= lastCol; c++) colX[c + 1] = colX[c] + SheetGeometry.ColumnWidthPx(ws, c) * PxToPt;
        var rowY = new double[lastRow + 2];
        for (int r = 1; r <= lastRow; r++) rowY[r + 1] = rowY[r] + SheetGeometry.RowHeightPx(ws, r) * PxToPt;

        var m = ws.PageSetup.Margins;
        double left = m.Left * 72, top = m.Top * 72;
        bool landscape = ws.PageSetup.PageOrientation == XLPageOrientation.Landscape;
        // The page is always A4 (595 × 842 pt, swapped for landscape) whatever paper size the
        // sheet's page setup names, whereas XlsIORenderer uses that paper size.
        double pageW = landscape ? 842 : 595, pageH = landscape ? 595 : 842;
        double scale = Math.Min(1, (pageW - left - m.Right * 72) / Math.Max(1, colX[lastCol + 1]));
        double usableH = (pageH - top - m.Bottom * 72) / scale;

        // Page breaks: the first row of each page, in sheet coordinates.
        var pageStarts = new List<int> { 1 };
        // Breaks come from row heights alone; the sheet's manual page breaks and print area are
        // not read, unlike XlsIORenderer.
        for (int r = 1; r <= lastRow; r++)
            if (rowY[r + 1] - rowY[pageStarts[^1]] > usableH && r > pageStarts[^1]) pageStarts.Add(r);

        var merged = ws.MergedRanges.ToList();
        for (int p = 0; p < pageStarts.Count; p++)
        {
            int first = pageStarts[p], last = p + 1 < pageStarts.Count ? pageStarts[p + 1] - 1 : lastRow;
            var page = doc.AddPage();
            page.Size = PageSize.A4;
            page.Orientation = landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
            using var g = XGraphics.FromPdfPage(page);
            g.TranslateTransform(left, top - rowY[first] * scale);
            g.ScaleTransform(scale);

            for (int r = first; r <= last; r++)
                for (int c = 1; c <= lastCol; c++)
                {
                    var cell = ws.Cell(r, c);
                    var area = merged.FirstOrDefault(mr => mr.Contains(cell));
                    int r1 = area?.FirstRow().RowNumber() ?? r, c1 = area?.FirstColumn().ColumnNumber() ?? c;
                    int r2 = area?.LastRow().RowNumber() ?? r, c2 = area?.LastColumn().ColumnNumber() ?? c;
                    // A merged area shows the borders of its outer cells, and the fill and text of its first cell.
                    DrawBorders(g, cell.Style.Border, new XRect(colX[c], rowY[r], colX[c + 1] - colX[c], rowY[r + 1] - rowY[r]), r == r1, r == r2, c == c1, c == c2);
                    if (r != r1 || c != c1) continue;
                    var rect = new XRect(colX[c], rowY[r], colX[Math.Min(c2, lastCol) + 1] - colX[c], rowY[Math.Min(r2, lastRow) + 1] - rowY[r]);
                    DrawCell(g, cell, rect, !ws.Cell(r, c2 + 1).IsEmpty());
                }

            foreach (var pic in ws.Pictures)
            {
                int row = pic.TopLeftCell.Address.RowNumber, col = pic.TopLeftCell.Address.ColumnNumber;
                if (row < first || row > last || col > lastCol) continue;
                var copy = new MemoryStream();
                pic.ImageStream.Position = 0;
                pic.ImageStream.CopyTo(copy);
                copy.Position = 0;
                var image = XImage.FromStream(copy);
                g.DrawImage(image, colX[col] + pic.Left * PxToPt, rowY[row] + pic.Top * PxToPt, pic.Width * PxToPt, pic.Height * PxToPt);
            }
        }
    }

    // Last row and column holding a value, a fill, a border, a merged area or a picture.
    private static (int, int) UsedExtent(IXLWorksheet ws)
    {
        int lastRow = 1, lastCol = 1;
        void Take(int r, int c) { lastRow = Math.Max(lastRow, r); lastCol = Math.Max(lastCol, c); }
        foreach (var cell in ws.CellsUsed(XLCellsUsedOptions.All))
            if (!cell.IsEmpty() || HasFill(cell.Style) || HasBorder(cell.Style.Border))
                Take(cell.Address.RowNumber, cell.Address.ColumnNumber);
        foreach (var mr in ws.MergedRanges) Take(mr.LastRow().RowNumber(), mr.LastColumn().ColumnNumber());
        foreach (var pic in ws.Pictures)
        {
            int r = pic.TopLeftCell.Address.RowNumber, c = pic.TopLeftCell.Address.ColumnNumber;
            for (int h = pic.Top + pic.Height - SheetGeometry.RowHeightPx(ws, r); h > 0; h -= SheetGeometry.RowHeightPx(ws, r)) r++;
            for (int w = pic.Left + pic.Width - SheetGeometry.ColumnWidthPx(ws, c); w > 0 && c < 256; w -= SheetGeometry.ColumnWidthPx(ws, c)) c++;
            Take(r, c);
        }
        return (lastRow, lastCol);
    }

    private static bool HasFill(IXLStyle s) => s.Fill.PatternType != XLFillPatternValues.None && ToXColor(s.Fill.BackgroundColor) is not null;
    private static bool HasBorder(IXLBorder b) => b.LeftBorder != XLBorderStyleValues.None || b.TopBorder != XLBorderStyleValues.None
        || b.RightBorder != XLBorderStyleValues.None || b.BottomBorder != XLBorderStyleValues.None;

    private static XColor? ToXColor(XLColor c)
    {
        // Theme colours give null, so a fill in a theme colour is not drawn and text in a theme
        // colour comes out black, whereas XlsIORenderer resolves theme colours.
        if (c.ColorType == XLColorType.Theme) return null;
        var sc = c.Color;
        return sc.A == 0 ? null : XColor.FromArgb(sc.R, sc.G, sc.B);
    }

    private static void DrawBorders(XGraphics g, IXLBorder b, XRect rect, bool top, bool bottom, bool left, bool right)
    {
        // Every border is drawn as a black 0.5 pt line whatever its style or colour in the sheet,
        // unlike XlsIORenderer.
        var pen = new XPen(XColors.Black, 0.5);
        if (top && b.TopBorder != XLBorderStyleValues.None) g.DrawLine(pen, rect.TopLeft, rect.TopRight);
        if (bottom && b.BottomBorder != XLBorderStyleValues.None) g.DrawLine(pen, rect.BottomLeft, rect.BottomRight);
        if (left && b.LeftBorder != XLBorderStyleValues.None) g.DrawLine(pen, rect.TopLeft, rect.BottomLeft);
        if (right && b.RightBorder != XLBorderStyleValues.None) g.DrawLine(pen, rect.TopRight, rect.BottomRight);
    }

    // Text that is not wrapped runs over the next cells as in Excel, unless the cell on its right holds something.
    private static void DrawCell(XGraphics g, IXLCell cell, XRect rect, bool clip)
    {
        var s = cell.Style;
        if (HasFill(s)) g.DrawRectangle(new XSolidBrush(ToXColor(s.Fill.BackgroundColor).Value), rect);

        var text = cell.GetFormattedString();
        if (string.IsNullOrEmpty(text)) return;
        var style = (s.Font.Bold ? XFontStyleEx.Bold : 0) | (s.Font.Italic ? XFontStyleEx.Italic : 0);
        // Whatever FontName says, the DejaVu resolver installed by the PdfDocument serves the
        // face, so text is measured, wrapped and drawn in DejaVu Sans, whereas XlsIORenderer
        // renders the cell's own font.
        var font = new XFont(s.Font.FontName, s.Font.FontSize > 0 ? s.Font.FontSize : 11, style);
        var brush = new XSolidBrush(ToXColor(s.Font.FontColor) ?? XColors.Black);

        var lines = new List<string>();
        foreach (var para in text.Replace("\r", "").Split('\n'))
        {
            if (!s.Alignment.WrapText) { lines.Add(para); continue; }
            var line = "";
            foreach (var word in para.Split(' '))
            {
                var next = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && g.MeasureString(next, font).Width > rect.Width - 4) { lines.Add(line); line = word; }
                else line = next;
            }
            lines.Add(line);
        }

        double lineH = font.GetHeight(), blockH = lines.Count * lineH;
        double y = s.Alignment.Vertical switch
        {
            XLAlignmentVerticalValues.Top => rect.Top + 1,
            XLAlignmentVerticalValues.Center => rect.Top + (rect.Height - blockH) / 2,
            _ => rect.Bottom - blockH - 1,
        };
        var state = g.Save();
        if (clip || s.Alignment.WrapText) g.IntersectClip(rect);
        var h = s.Alignment.Horizontal;
        if (h == XLAlignmentHorizontalValues.General) h = cell.DataType == XLDataType.Number ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.Left;
        foreach (var line in lines)
        {
            double w = g.MeasureString(line, font).Width;
            double x = h switch
            {
                XLAlignmentHorizontalValues.Center or XLAlignmentHorizontalValues.CenterContinuous => rect.Left + (rect.Width - w) / 2,
                XLAlignmentHorizontalValues.Right => rect.Right - w - 2,
                _ => rect.Left + 2,
            };
            g.DrawString(line, font, brush, x, y, XStringFormats.TopLeft);
            y += lineH;
        }
        g.Restore(state);
    }
}
