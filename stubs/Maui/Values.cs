// Stand-in for the MAUI value types, enums, brushes, image sources and event-args types the app uses (headless).
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    public struct Thickness : IEquatable<Thickness>
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double HorizontalThickness => Left + Right;
        public double VerticalThickness => Top + Bottom;
        public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        public static Thickness Zero => default;
        public static implicit operator Thickness(double uniformSize) => new(uniformSize);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight) { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }
        public static implicit operator CornerRadius(double uniformRadius) => new(uniformRadius);
        public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
        public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
        public static bool operator ==(CornerRadius a, CornerRadius b) => a.Equals(b);
        public static bool operator !=(CornerRadius a, CornerRadius b) => !a.Equals(b);
        public override string ToString() => $"{TopLeft},{TopRight},{BottomLeft},{BottomRight}";
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public readonly struct GridLength : IEquatable<GridLength>
    {
        public static readonly GridLength Auto = new(1, GridUnitType.Auto);
        public static readonly GridLength Star = new(1, GridUnitType.Star);
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        /// <summary>
        /// The stub accepts negative or NaN values without a check. MAUI's GridLength constructor
        /// throws an ArgumentException for them.
        /// </summary>
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Absolute;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);
        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public override string ToString() => IsAuto ? "Auto" : IsStar ? $"{Value}*" : Value.ToString();
    }

    public enum TextAlignment { Start, Center, End, Justify }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
    public enum Aspect { AspectFit, AspectFill, Fill, Center }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }

    public class Keyboard
    {
        readonly string name;
        Keyboard(string name) { this.name = name; }
        public static Keyboard Default { get; } = new(nameof(Default));
        public static Keyboard Chat { get; } = new(nameof(Chat));
        public static Keyboard Email { get; } = new(nameof(Email));
        public static Keyboard Numeric { get; } = new(nameof(Numeric));
        public static Keyboard Plain { get; } = new(nameof(Plain));
        public static Keyboard Telephone { get; } = new(nameof(Telephone));
        public static Keyboard Text { get; } = new(nameof(Text));
        public static Keyboard Url { get; } = new(nameof(Url));
        public override string ToString() => name;
    }
}

namespace Microsoft.Maui.Layouts
{
    public enum FlexDirection { Column, ColumnReverse, Row, RowReverse }
    public enum FlexWrap { NoWrap, Wrap, Reverse }
    public enum FlexJustify { Start = 1, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexAlignItems { Stretch, Center, Start, End }
    public enum FlexAlignContent { Stretch, Center, Start, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexAlignSelf { Auto, Stretch, Center, Start, End }
    public enum FlexPosition { Relative, Absolute }

    public struct FlexBasis : IEquatable<FlexBasis>
    {
        bool isLength;
        public static FlexBasis Auto => default;
        public FlexBasis(float length, bool isRelative = false)
        {
            if (length < 0 || isRelative && length > 1) throw new ArgumentOutOfRangeException(nameof(length));
            isLength = !isRelative; IsRelative = isRelative; Length = length;
        }
        public bool IsRelative { get; private set; }
        public bool IsAuto => !isLength && !IsRelative;
        public float Length { get; private set; }
        public static implicit operator FlexBasis(float length) => new(length);
        public bool Equals(FlexBasis o) => isLength == o.isLength && IsRelative == o.IsRelative && Length == o.Length;
        public override bool Equals(object obj) => obj is FlexBasis f && Equals(f);
        public override int GetHashCode() => HashCode.Combine(isLength, IsRelative, Length);
        public static bool operator ==(FlexBasis a, FlexBasis b) => a.Equals(b);
        public static bool operator !=(FlexBasis a, FlexBasis b) => !a.Equals(b);
        public override string ToString() => IsAuto ? "Auto" : IsRelative ? $"{Length * 100}%" : Length.ToString();
    }
}

namespace Microsoft.Maui.Controls
{
    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }
        public static readonly LayoutOptions Start = new(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new(LayoutAlignment.Fill, true);
        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ListViewSelectionMode { None, Single }
    public enum SelectionMode { None, Single, Multiple }
    public enum SeparatorVisibility { Default, None }
    public enum ClearButtonVisibility { Never, WhileEditing }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    public abstract class Brush : Element
    {
        public static implicit operator Brush(Color color) => new SolidColorBrush(color);
        public abstract bool IsEmpty { get; }
        public static Brush Default => new SolidColorBrush(null);
        public static SolidColorBrush Transparent => new(Colors.Transparent);
        public static SolidColorBrush White => new(Colors.White);
        public static SolidColorBrush Black => new(Colors.Black);
    }

    public class SolidColorBrush : Brush
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush), null);
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public virtual Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public override bool IsEmpty => Color == null;
        public override bool Equals(object obj) => obj is SolidColorBrush b && Equals(b.Color, Color);
        public override int GetHashCode() => Color?.GetHashCode() ?? 0;
        public override string ToString() => Color?.ToArgbHex() ?? "";
    }

    public sealed class GradientStop : Element
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), null);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);
        public GradientStop() { }
        public GradientStop(Color color, float offset) { Color = color; Offset = offset; }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Offset { get => (float)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public sealed class GradientStopCollection : ObservableCollection<GradientStop> { }

    [ContentProperty(nameof(GradientStops))]
    public abstract class GradientBrush : Brush
    {
        /// <summary>
        /// This is a plain property in the stub. In MAUI, GradientStops is a bindable property, so
        /// assigning a new collection there goes through the bindable property system.
        /// </summary>
        public GradientStopCollection GradientStops { get; set; } = new();
        public override bool IsEmpty => GradientStops.Count == 0;
    }

    public class LinearGradientBrush : GradientBrush
    {
        public static readonly BindableProperty StartPointProperty = BindableProperty.Create(nameof(StartPoint), typeof(Point), typeof(LinearGradientBrush), new Point(0, 0));
        public static readonly BindableProperty EndPointProperty = BindableProperty.Create(nameof(EndPoint), typeof(Point), typeof(LinearGradientBrush), new Point(1, 1));
        public LinearGradientBrush() { }
        public LinearGradientBrush(GradientStopCollection gradientStops) { GradientStops = gradientStops; }
        public LinearGradientBrush(GradientStopCollection gradientStops, Point startPoint, Point endPoint) { GradientStops = gradientStops; StartPoint = startPoint; EndPoint = endPoint; }
        public Point StartPoint { get => (Point)GetValue(StartPointProperty); set => SetValue(StartPointProperty, value); }
        public Point EndPoint { get => (Point)GetValue(EndPointProperty); set => SetValue(EndPointProperty, value); }
    }

    public class Shadow : Element
    {
        public static readonly BindableProperty BrushProperty = BindableProperty.Create(nameof(Brush), typeof(Brush), typeof(Shadow), null);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(Point), typeof(Shadow), default(Point));
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(float), typeof(Shadow), 10f);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(float), typeof(Shadow), 1f);
        public Brush Brush { get => (Brush)GetValue(BrushProperty); set => SetValue(BrushProperty, value); }
        public Point Offset { get => (Point)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
        public float Radius { get => (float)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }
        public float Opacity { get => (float)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
    }

    public abstract class ImageSource : Element
    {
        public virtual bool IsEmpty => false;
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };
        /// <summary>
        /// Only http and https absolute URIs become a UriImageSource here, and any other string
        /// goes to FromFile. MAUI sends every absolute URI except a file one to FromUri, so a
        /// scheme such as ftp gives a different source type in this stub.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null
            : Uri.TryCreate(source, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https") ? FromUri(u) : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);
        public string File { get => (string)GetValue(FileProperty); set => SetValue(FileProperty, value); }
        public override bool IsEmpty => string.IsNullOrEmpty(File);
        public static implicit operator FileImageSource(string file) => new() { File = file };
        public static implicit operator string(FileImageSource file) => file?.File;
        public override string ToString() => $"File: {File}";
    }

    public sealed class UriImageSource : ImageSource
    {
        /// <summary>
        /// This is a plain property with no check in the stub. MAUI's Uri is a bindable property
        /// that rejects a relative Uri.
        /// </summary>
        public Uri Uri { get; set; }
        public override string ToString() => $"Uri: {Uri}";
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }
    }

    public class TextChangedEventArgs(string oldTextValue, string newTextValue) : EventArgs
    {
        public string OldTextValue { get; } = oldTextValue;
        public string NewTextValue { get; } = newTextValue;
    }

    public class CheckedChangedEventArgs(bool value) : EventArgs
    {
        public bool Value { get; } = value;
    }

    public class ToggledEventArgs(bool value) : EventArgs
    {
        public bool Value { get; } = value;
    }

    public class ValueChangedEventArgs(double oldValue, double newValue) : EventArgs
    {
        public double OldValue { get; } = oldValue;
        public double NewValue { get; } = newValue;
    }

    public class SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection) : EventArgs
    {
        public IReadOnlyList<object> PreviousSelection { get; } = previousSelection;
        public IReadOnlyList<object> CurrentSelection { get; } = currentSelection;
    }

    public class SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) : EventArgs
    {
        public object SelectedItem { get; } = selectedItem;
        public int SelectedItemIndex { get; } = selectedItemIndex;
    }

    public class ItemTappedEventArgs(object group, object item, int itemIndex) : EventArgs
    {
        public object Group { get; } = group;
        public object Item { get; } = item;
        public int ItemIndex { get; } = itemIndex;
    }
}
