// Stand-in for Syncfusion.Maui.Buttons (SfButton, SfCheckBox, SfSwitch, SwitchSettings and their event args), headless.
using System.Windows.Input;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Buttons
{
    public enum Alignment { Start, Top, End, Bottom, Left, Right, Center }

    [ContentProperty(nameof(Content))]
    public class SfButton : View
    {
        public static readonly BindableProperty TextProperty = BP.Create<SfButton, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = BP.Create<SfButton, Color>(nameof(TextColor));
        public static readonly BindableProperty FontFamilyProperty = BP.Create<SfButton, string>(nameof(FontFamily));
        public static readonly BindableProperty FontSizeProperty = BP.Create<SfButton, double>(nameof(FontSize), 14d);
        public static readonly BindableProperty FontAttributesProperty = BP.Create<SfButton, FontAttributes>(nameof(FontAttributes));
        public static readonly BindableProperty ImageSourceProperty = BP.Create<SfButton, ImageSource>(nameof(ImageSource));
        public static readonly BindableProperty ImageSizeProperty = BP.Create<SfButton, double>(nameof(ImageSize), 18d);
        public static readonly BindableProperty ShowIconProperty = BP.Create<SfButton, bool>(nameof(ShowIcon));
        public static readonly BindableProperty ImageAlignmentProperty = BP.Create<SfButton, Alignment>(nameof(ImageAlignment));
        public static readonly BindableProperty CornerRadiusProperty = BP.Create<SfButton, CornerRadius>(nameof(CornerRadius));
        public static readonly BindableProperty StrokeProperty = BP.Create<SfButton, Brush>(nameof(Stroke));
        public static readonly BindableProperty StrokeThicknessProperty = BP.Create<SfButton, double>(nameof(StrokeThickness));
        public static readonly BindableProperty PaddingProperty = BP.Create<SfButton, Thickness>(nameof(Padding));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Create<SfButton, TextAlignment>(nameof(HorizontalTextAlignment), TextAlignment.Center);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Create<SfButton, TextAlignment>(nameof(VerticalTextAlignment), TextAlignment.Center);
        public static readonly BindableProperty CommandProperty = BP.Create<SfButton, ICommand>(nameof(Command));
        public static readonly BindableProperty CommandParameterProperty = BP.Create<SfButton, object>(nameof(CommandParameter));
        public static readonly BindableProperty ContentProperty = BP.Create<SfButton, object>(nameof(Content), changed: (b, o, n) => ((SfButton)b).content = null);

        Element content;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public double ImageSize { get => (double)GetValue(ImageSizeProperty); set => SetValue(ImageSizeProperty, value); }
        public bool ShowIcon { get => (bool)GetValue(ShowIconProperty); set => SetValue(ShowIconProperty, value); }
        public Alignment ImageAlignment { get => (Alignment)GetValue(ImageAlignmentProperty); set => SetValue(ImageAlignmentProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        /// <summary>A custom view: a View, or (as the XAML writes it) a DataTemplate whose content is built once.</summary>
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public event EventHandler<EventArgs> Clicked;

        /// <summary>Headless tap: raises Clicked and runs Command(CommandParameter).</summary>
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
        }

        public override IEnumerable<Element> GetVisualChildren()
        {
            if (content == null && Content != null)
            {
                content = Content as Element ?? (Content as DataTemplate)?.CreateContent() as Element;
                if (content != null) content.Parent = this;
            }
            return content == null ? Array.Empty<Element>() : new[] { content };
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked) => IsChecked = isChecked;
        public bool? IsChecked { get; }
    }

    public class SfCheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BP.Create<SfCheckBox, bool?>(nameof(IsChecked), false, BindingMode.TwoWay,
            (b, o, n) => ((SfCheckBox)b).StateChanged?.Invoke(b, new StateChangedEventArgs((bool?)n)));
        public static readonly BindableProperty IsThreeStateProperty = BP.Create<SfCheckBox, bool>(nameof(IsThreeState));
        public static readonly BindableProperty TextProperty = BP.Create<SfCheckBox, string>(nameof(Text));
        public static readonly BindableProperty TextColorProperty = BP.Create<SfCheckBox, Color>(nameof(TextColor));
        public static readonly BindableProperty FontFamilyProperty = BP.Create<SfCheckBox, string>(nameof(FontFamily));
        public static readonly BindableProperty FontSizeProperty = BP.Create<SfCheckBox, double>(nameof(FontSize), 14d);
        public static readonly BindableProperty CheckedColorProperty = BP.Create<SfCheckBox, Color>(nameof(CheckedColor));
        public static readonly BindableProperty UncheckedColorProperty = BP.Create<SfCheckBox, Color>(nameof(UncheckedColor));
        public static readonly BindableProperty TickColorProperty = BP.Create<SfCheckBox, Color>(nameof(TickColor));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public bool IsThreeState { get => (bool)GetValue(IsThreeStateProperty); set => SetValue(IsThreeStateProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color CheckedColor { get => (Color)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
        public Color UncheckedColor { get => (Color)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
        public Color TickColor { get => (Color)GetValue(TickColorProperty); set => SetValue(TickColorProperty, value); }

        public event EventHandler<StateChangedEventArgs> StateChanged;
    }

    public class SwitchStateChangedEventArgs : EventArgs
    {
        public SwitchStateChangedEventArgs(bool? oldValue, bool? newValue) { OldValue = oldValue; NewValue = newValue; }
        public bool? OldValue { get; }
        public bool? NewValue { get; }
    }

    /// <summary>Look of the switch (set through visual-state setters); nothing is drawn.</summary>
    public class SwitchSettings : BindableObject
    {
        public Brush ThumbBackground { get; set; }
        public Color ThumbStroke { get; set; }
        public double TrackCornerRadius { get; set; }
        public Brush TrackBackground { get; set; }
        public double TrackStrokeThickness { get; set; }
        public Color TrackStroke { get; set; }
    }

    public class SfSwitch : View
    {
        public static readonly BindableProperty IsOnProperty = BP.Create<SfSwitch, bool?>(nameof(IsOn), false, BindingMode.TwoWay,
            (b, o, n) => ((SfSwitch)b).StateChanged?.Invoke(b, new SwitchStateChangedEventArgs((bool?)o, (bool?)n)));
        public static readonly BindableProperty AllowIndeterminateStateProperty = BP.Create<SfSwitch, bool>(nameof(AllowIndeterminateState));
        public static readonly BindableProperty SwitchSettingsProperty = BP.Create<SfSwitch, SwitchSettings>(nameof(SwitchSettings));

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
        public bool AllowIndeterminateState { get => (bool)GetValue(AllowIndeterminateStateProperty); set => SetValue(AllowIndeterminateStateProperty, value); }
        public SwitchSettings SwitchSettings { get => (SwitchSettings)GetValue(SwitchSettingsProperty); set => SetValue(SwitchSettingsProperty, value); }

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;
    }
}
