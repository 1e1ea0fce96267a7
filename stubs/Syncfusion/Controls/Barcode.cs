// Stand-in for Syncfusion.Maui.Barcode (SfBarcodeGenerator, QRCode), headless: the code is its Value, nothing is drawn.
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Barcode
{
    public enum ErrorCorrectionLevel { Auto, Low, Medium, Quartile, High }
    public enum QRInputMode { Numeric, AlphaNumeric, Binary }
    /// <summary>
    /// Only Auto is defined here. Syncfusion's QRCodeVersion also lists the fixed versions one to
    /// forty.
    /// </summary>
    public enum QRCodeVersion { Auto }

    public abstract class SymbologyBase : BindableObject { }

    public class QRCode : SymbologyBase
    {
        public double Module { get; set; } = 1;
        public ErrorCorrectionLevel ErrorCorrectionLevel { get; set; }
        public QRInputMode InputMode { get; set; }
        public QRCodeVersion CodeVersion { get; set; }
    }

    public class SfBarcodeGenerator : View
    {
        public static readonly BindableProperty ValueProperty = BP.Create<SfBarcodeGenerator, string>(nameof(Value));
        public static readonly BindableProperty SymbologyProperty = BP.Create<SfBarcodeGenerator, SymbologyBase>(nameof(Symbology));
        public static readonly BindableProperty ForegroundColorProperty = BP.Create<SfBarcodeGenerator, Color>(nameof(ForegroundColor));

        public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public SymbologyBase Symbology { get => (SymbologyBase)GetValue(SymbologyProperty); set => SetValue(SymbologyProperty, value); }
        public Color ForegroundColor { get => (Color)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }
    }
}
