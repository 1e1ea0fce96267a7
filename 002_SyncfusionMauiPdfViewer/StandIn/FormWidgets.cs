// Stand-in for the viewer's own internals that its event args and form-field model (src/EventArgs, src/Views) use, absent from 002:
// FormWidget/CheckBoxWidget/RadioButtonWidget (a field's widget on a page), ConversionUtil.AdjustForRotation. Only the members those files use.
using Syncfusion.Pdf;

namespace Syncfusion.Maui.PdfViewer
{
    internal class FormWidget
    {
        internal FormWidget(FormField field, RectF bounds, int pageIndex) { Field = field; Bounds = bounds; PageIndex = pageIndex; }
        internal FormField Field { get; }
        internal RectF Bounds { get; set; }
        internal int PageIndex { get; }
        internal Color BackColor { get; set; }
        internal Color BorderColor { get; set; }
        internal Color ForeColor { get; set; }
        internal float BorderWidth { get; set; }
    }

    internal class CheckBoxWidget(FormField field, RectF bounds, int pageIndex) : FormWidget(field, bounds, pageIndex)
    {
        internal bool IsChecked { get; set; }
    }

    internal class RadioButtonWidget(FormField field, string value, RectF bounds, int pageIndex) : FormWidget(field, bounds, pageIndex)
    {
        internal string Value { get; } = value;
    }

    internal static class ConversionUtil
    {
        /// <summary>The bounds of a widget of a page of the given size, turned with the page's rotation.</summary>
        internal static RectF AdjustForRotation(float pageWidth, float pageHeight, PdfPageRotateAngle rotation, RectF b) => rotation switch
        {
            PdfPageRotateAngle.RotateAngle90 => new RectF(pageHeight - b.Y - b.Height, b.X, b.Height, b.Width),
            PdfPageRotateAngle.RotateAngle180 => new RectF(pageWidth - b.X - b.Width, pageHeight - b.Y - b.Height, b.Width, b.Height),
            PdfPageRotateAngle.RotateAngle270 => new RectF(b.Y, pageWidth - b.X - b.Width, b.Height, b.Width),
            _ => b,
        };
    }
}
