// Stand-in for Syncfusion.XlsIO (the workbook object model the report exports use), done with ClosedXML.
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using SfColor = Syncfusion.Drawing.Color;

namespace Syncfusion.XlsIO;

public enum ExcelVersion { Excel2016 }
public enum ExcelBordersIndex { EdgeLeft, EdgeTop, EdgeBottom, EdgeRight }
public enum ExcelLineStyle { None, Thin }
public enum ExcelHAlign { HAlignGeneral, HAlignLeft, HAlignCenter, HAlignRight }
public enum ExcelVAlign { VAlignTop, VAlignCenter, VAlignBottom }

public interface IApplication
{
    IWorkbooks Workbooks { get; }
    ExcelVersion DefaultVersion { get; set; }
}

public interface IWorkbooks
{
    IWorkbook Open(Stream stream);
    IWorkbook Create(string[] names);
}

public interface IWorkbook
{
    IWorksheets Worksheets { get; }
    void SaveAs(Stream stream);
}

public interface IWorksheets
{
    IWorksheet this[int index] { get; }
}

public interface IWorksheet
{
    IRange this[string name] { get; }
    IRange Range { get; }
    IPictures Pictures { get; }
}

public interface IRange
{
    IRange this[string name] { get; }
    string Text { get; set; }
    IStyle CellStyle { get; }
    IBorders Borders { get; }
    double ColumnWidth { get; set; }
    double RowHeight { get; set; }
    bool WrapText { get; set; }
    void Merge();
}

public interface IStyle
{
    SfColor Color { get; set; }
    IFont Font { get; }
    ExcelHAlign HorizontalAlignment { get; set; }
    ExcelVAlign VerticalAlignment { get; set; }
    bool WrapText { get; set; }
}

public interface IFont
{
    bool Bold { get; set; }
    bool Italic { get; set; }
    string FontName { get; set; }
    double Size { get; set; }
    SfColor RGBColor { get; set; }
}

public interface IBorders
{
    IBorder this[ExcelBordersIndex index] { get; }
}

public interface IBorder
{
    ExcelLineStyle LineStyle { get; set; }
}

public interface IPictures
{
    IPictureShape AddPicture(int topRow, int leftColumn, Stream stream);
}

public interface IPictureShape
{
    int Width { get; set; }
    int Height { get; set; }
    int Top { get; set; }
}

public sealed class ExcelEngine : IDisposable
{
    public IApplication Excel { get; } = new ExcelApplication();
    /// <summary>
    /// Dispose releases nothing here, unlike XlsIO's ExcelEngine, which frees its workbooks; the
    /// ClosedXML workbooks made through Excel are never disposed.
    /// </summary>
    public void Dispose() { }
}

internal sealed class ExcelApplication : IApplication, IWorkbooks
{
    public IWorkbooks Workbooks => this;
    /// <summary>
    /// DefaultVersion is stored but never read: ClosedXML writes only the xlsx format, whereas
    /// XlsIO saves in the version set here.
    /// </summary>
    public ExcelVersion DefaultVersion { get; set; } = ExcelVersion.Excel2016;

    public IWorkbook Open(Stream stream)
    {
        // The callers dispose the stream right after Open: read it whole now.
        var copy = new MemoryStream();
        stream.CopyTo(copy);
        copy.Position = 0;
        return new WorkbookImpl(new XLWorkbook(copy));
    }

    public IWorkbook Create(string[] names)
    {
        var wb = new XLWorkbook();
        foreach (var name in names) wb.AddWorksheet(name);
        return new WorkbookImpl(wb);
    }
}

internal sealed class WorkbookImpl(XLWorkbook xl) : IWorkbook, IWorksheets
{
    internal XLWorkbook Xl { get; } = xl;
    public IWorksheets Worksheets => this;
    public IWorksheet this[int index] => new WorksheetImpl(Xl.Worksheet(index + 1));
    public void SaveAs(Stream stream) => Xl.SaveAs(stream);
}

internal sealed class WorksheetImpl(IXLWorksheet ws) : IWorksheet, IPictures
{
    public IRange this[string name] => new RangeImpl(ws.Range(name));
    public IRange Range => new RangeImpl(ws.Range(1, 1, 1, 1));
    public IPictures Pictures => this;

    public IPictureShape AddPicture(int topRow, int leftColumn, Stream stream)
        => new PictureShapeImpl(ws.AddPicture(stream).MoveTo(ws.Cell(topRow, leftColumn)));
}

internal sealed class RangeImpl(IXLRange r) : IRange, IBorders
{
    private IXLWorksheet Ws => r.Worksheet;
    private IEnumerable<int> Rows => Enumerable.Range(r.RangeAddress.FirstAddress.RowNumber, r.RowCount());
    private IEnumerable<int> Columns => Enumerable.Range(r.RangeAddress.FirstAddress.ColumnNumber, r.ColumnCount());

    public IRange this[string name] => new RangeImpl(Ws.Range(name));

    public string Text
    {
        get => r.FirstCell().GetFormattedString();
        set => r.Value = value is null ? Blank.Value : value;
    }

    public IStyle CellStyle => new StyleImpl(r.Style);
    public IBorders Borders => this;
    public IBorder this[ExcelBordersIndex index] => new BorderImpl(r.Style.Border, index);

    public double ColumnWidth
    {
        get => Ws.Column(Columns.First()).Width;
        set { foreach (var c in Columns) Ws.Column(c).Width = value; }
    }

    public double RowHeight
    {
        get => Ws.Row(Rows.First()).Height;
        set { foreach (var row in Rows) Ws.Row(row).Height = value; }
    }

    public bool WrapText
    {
        get => r.Style.Alignment.WrapText;
        set => r.Style.Alignment.WrapText = value;
    }

    public void Merge() => r.Merge();
}

internal sealed class StyleImpl(IXLStyle s) : IStyle, IFont
{
    private static SfColor ToSf(XLColor c) => c.ColorType == XLColorType.Color ? SfColor.FromArgb(c.Color.A, c.Color.R, c.Color.G, c.Color.B) : default;
    private static XLColor ToXl(SfColor c) => XLColor.FromArgb(c.R, c.G, c.B); // Excel ignores the alpha of fills and fonts

    public SfColor Color
    {
        get => ToSf(s.Fill.BackgroundColor);
        set { s.Fill.PatternType = XLFillPatternValues.Solid; s.Fill.BackgroundColor = ToXl(value); }
    }

    public IFont Font => this;

    public ExcelHAlign HorizontalAlignment
    {
        get => s.Alignment.Horizontal switch
        {
            XLAlignmentHorizontalValues.Left => ExcelHAlign.HAlignLeft,
            XLAlignmentHorizontalValues.Center => ExcelHAlign.HAlignCenter,
            XLAlignmentHorizontalValues.Right => ExcelHAlign.HAlignRight,
            _ => ExcelHAlign.HAlignGeneral,
        };
        set => s.Alignment.Horizontal = value switch
        {
            ExcelHAlign.HAlignLeft => XLAlignmentHorizontalValues.Left,
            ExcelHAlign.HAlignCenter => XLAlignmentHorizontalValues.Center,
            ExcelHAlign.HAlignRight => XLAlignmentHorizontalValues.Right,
            _ => XLAlignmentHorizontalValues.General,
        };
    }

    public ExcelVAlign VerticalAlignment
    {
        get => s.Alignment.Vertical switch
        {
            XLAlignmentVerticalValues.Top => ExcelVAlign.VAlignTop,
            XLAlignmentVerticalValues.Center => ExcelVAlign.VAlignCenter,
            _ => ExcelVAlign.VAlignBottom,
        };
        set => s.Alignment.Vertical = value switch
        {
            ExcelVAlign.VAlignTop => XLAlignmentVerticalValues.Top,
            ExcelVAlign.VAlignCenter => XLAlignmentVerticalValues.Center,
            _ => XLAlignmentVerticalValues.Bottom,
        };
    }

    public bool WrapText { get => s.Alignment.WrapText; set => s.Alignment.WrapText = value; }

    public bool Bold { get => s.Font.Bold; set => s.Font.Bold = value; }
    public bool Italic { get => s.Font.Italic; set => s.Font.Italic = value; }
    public string FontName { get => s.Font.FontName; set => s.Font.FontName = value; }
    public double Size { get => s.Font.FontSize; set => s.Font.FontSize = value; }
    public SfColor RGBColor { get => ToSf(s.Font.FontColor); set => s.Font.FontColor = ToXl(value); }
}

internal sealed class BorderImpl(IXLBorder b, ExcelBordersIndex index) : IBorder
{
    public ExcelLineStyle LineStyle
    {
        // Any border style other than none reads back as Thin, because this enum has only None and
        // Thin, whereas XlsIO's ExcelLineStyle also has medium, thick, dashed and other styles.
        get => Get() == XLBorderStyleValues.None ? ExcelLineStyle.None : ExcelLineStyle.Thin;
        set
        {
            var v = value == ExcelLineStyle.Thin ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
            switch (index)
            {
                case ExcelBordersIndex.EdgeLeft: b.LeftBorder = v; break;
                case ExcelBordersIndex.EdgeTop: b.TopBorder = v; break;
                case ExcelBordersIndex.EdgeBottom: b.BottomBorder = v; break;
                default: b.RightBorder = v; break;
            }
        }
    }

    private XLBorderStyleValues Get() => index switch
    {
        ExcelBordersIndex.EdgeLeft => b.LeftBorder,
        ExcelBordersIndex.EdgeTop => b.TopBorder,
        ExcelBordersIndex.EdgeBottom => b.BottomBorder,
        _ => b.RightBorder,
    };
}

internal sealed class PictureShapeImpl(IXLPicture p) : IPictureShape
{
    public int Width { get => p.Width; set => p.Width = value; }
    public int Height { get => p.Height; set => p.Height = value; }

    // Top is in pixels from the top of the sheet: find the row it falls in and keep the rest as an offset.
    public int Top
    {
        get => SheetGeometry.RowTopPx(p.Worksheet, p.TopLeftCell.Address.RowNumber) + p.Top;
        set
        {
            int row = 1, top = 0;
            while (top + SheetGeometry.RowHeightPx(p.Worksheet, row) <= value) top += SheetGeometry.RowHeightPx(p.Worksheet, row++);
            p.MoveTo(p.Worksheet.Cell(row, p.TopLeftCell.Address.ColumnNumber), p.Left, value - top);
        }
    }
}

// Excel's sizes in screen pixels (96 dpi): column width in characters of the default font, row height in points.
internal static class SheetGeometry
{
    /// <summary>
    /// Pixels are taken as characters × 7 + 5, the figure for an 11-point Calibri default font,
    /// whatever the workbook's own default font is, whereas Excel and XlsIO measure that font; the
    /// default width 8.43 gives round(64.01) = 64 px, and a width of 0 or less, a hidden column,
    /// gives 0 px.
    /// </summary>
    public static int ColumnWidthPx(IXLWorksheet ws, int column) { var w = ws.Column(column).Width; return w <= 0 ? 0 : (int)Math.Round(w * 7 + 5); }
    public static int RowHeightPx(IXLWorksheet ws, int row) => (int)Math.Round(ws.Row(row).Height * 96 / 72);
    public static int RowTopPx(IXLWorksheet ws, int row) { int y = 0; for (int r = 1; r < row; r++) y += RowHeightPx(ws, r); return y; }
}
