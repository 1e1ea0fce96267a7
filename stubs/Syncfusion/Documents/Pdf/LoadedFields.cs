// Stand-in for the Syncfusion.Pdf loaded form fields (Syncfusion.Pdf.Parsing PdfLoaded*Field/*Item, PdfPageBase) and the
// Syncfusion.Pdf.Interactive types they use: the shapes the PdfViewer's form-field model (002 Views/*FormField.cs) reads; nothing produces them.
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Pdf
{
    public enum PdfPageRotateAngle { RotateAngle0, RotateAngle90, RotateAngle180, RotateAngle270 }

    /// <summary>
    /// In this stub PdfPageBase is a concrete class whose Size can be set; in Syncfusion.Pdf it is
    /// abstract, and Size is read-only and taken from the loaded page.
    /// </summary>
    public class PdfPageBase
    {
        public SizeF Size { get; set; }
        public PdfPageRotateAngle Rotation { get; set; }
    }
}

namespace Syncfusion.Pdf.Interactive
{
    public enum PdfFormFieldVisibility { Visible, Hidden, VisibleNotPrintable, HiddenPrintable }
    public enum PdfCheckBoxStyle { Check, Circle, Cross, Diamond, Square, Star }
    public class PdfDestination { }
    public class PdfAction { }
    public class PdfGoToAction : PdfAction { public PdfDestination Destination { get; set; } }
}

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>A widget of a field: its rectangle on a page.</summary>
    public class PdfLoadedFieldItem
    {
        public RectangleF Bounds { get; set; }
        public PdfPageBase Page { get; set; }
        public int PageIndex { get; set; }
        public float BorderWidth { get; set; }
    }

    public class PdfLoadedField
    {
        public string Name { get; set; }
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>The field's entries (only string values here).</summary>
        public Dictionary<string, string> Dictionary { get; } = new();
        public string GetValue(string key) => Dictionary.TryGetValue(key, out var v) ? v : null;
        public void SetValue(string key, string value) => Dictionary[key] = value;
    }

    public class PdfLoadedStyledField : PdfLoadedField
    {
        public RectangleF Bounds { get; set; }
        public PdfPageBase Page { get; set; }
        public PdfColor BackColor { get; set; }
        public PdfColor BorderColor { get; set; }
        public PdfColor ForeColor { get; set; }
        public float BorderWidth { get; set; }
        public PdfFormFieldVisibility Visibility { get; set; }
    }

    public class PdfLoadedListItem { public string Text { get; set; } }
    public class PdfLoadedListFieldItem : PdfLoadedFieldItem { }
    public class PdfLoadedComboBoxItem : PdfLoadedFieldItem { }
    public class PdfLoadedButtonItem : PdfLoadedFieldItem { }
    public class PdfLoadedSignatureItem : PdfLoadedFieldItem { }
    public class PdfLoadedCheckBoxItem : PdfLoadedFieldItem
    {
        public string ExportValue { get; set; }
        public bool Checked { get; set; }
    }
    public class PdfLoadedRadioButtonItem : PdfLoadedFieldItem
    {
        public string Value { get; set; }
        public bool Selected { get; set; }
        public PdfColor BackColor { get; set; }
        public PdfColor ForeColor { get; set; }
        public PdfPen BorderPen { get; set; }
    }

    public class PdfLoadedListBoxField : PdfLoadedStyledField
    {
        /// <summary>
        /// Items and Values are plain lists in this stub, where Syncfusion.Pdf uses its own
        /// collection types.
        /// </summary>
        public List<PdfLoadedListFieldItem> Items { get; } = new();
        public List<PdfLoadedListItem> Values { get; } = new();
        public bool MultiSelect { get; set; }
        public int[] SelectedIndex { get; set; } = [];
        public List<PdfLoadedListItem> SelectedItem => SelectedIndex.Select(i => Values[i]).ToList();
        /// <summary>
        /// This stub only lets SelectedValue be set, while Syncfusion.Pdf lets it be read as well.
        /// </summary>
        public string[] SelectedValue { set => SelectedIndex = value.Select(v => Values.FindIndex(x => x.Text == v)).Where(i => i >= 0).ToArray(); }
    }

    public class PdfLoadedComboBoxField : PdfLoadedStyledField
    {
        public List<PdfLoadedComboBoxItem> Items { get; } = new();
        public List<PdfLoadedListItem> Values { get; } = new();
        public int SelectedIndex { get; set; } = -1;
        /// <summary>
        /// This SelectedValue is set-only too, unlike the Syncfusion.Pdf property, which can also
        /// be read.
        /// </summary>
        public string SelectedValue { set => SelectedIndex = Values.FindIndex(x => x.Text == value); }
    }

    public class PdfLoadedCheckBoxField : PdfLoadedStyledField
    {
        public List<PdfLoadedCheckBoxItem> Items { get; } = new();
        public bool Checked { get; set; }
        public PdfCheckBoxStyle Style { get; set; }
    }

    public class PdfLoadedRadioButtonListField : PdfLoadedStyledField
    {
        public List<PdfLoadedRadioButtonItem> Items { get; } = new();
        public int SelectedIndex { get; set; } = -1;
    }

    public class PdfLoadedButtonField : PdfLoadedStyledField
    {
        public List<PdfLoadedButtonItem> Items { get; } = new();
        public string Text { get; set; }
        public PdfFont Font { get; set; }
        public PdfBrush BackBrush { get; set; }
        public PdfAction MouseUp { get; set; }
        public PdfAction MouseDown { get; set; }
    }

    public class PdfLoadedSignatureField : PdfLoadedStyledField
    {
        public List<PdfLoadedSignatureItem> Items { get; } = new();
    }
}
