/*
 * Shows a title label above a content label, fed by three bindable properties a page can set or
 * bind in XAML. The constructor links the inner labels to those properties.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace SolveTia.Components.Labels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmallText_SensorGlobal : StackLayout
{
	/// <summary>
	/// No default value is passed, so each of these properties reads null until it is set.
	/// </summary>
	public static readonly BindableProperty TextTitleProperty = BindableProperty.Create(nameof(TextTitle), typeof(string), typeof(SmallText_SensorGlobal));
	public static readonly BindableProperty TextContentProperty = BindableProperty.Create(nameof(TextContent), typeof(string), typeof(SmallText_SensorGlobal));
	public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SmallText_SensorGlobal));

	public string TextTitle
	{
		get => (string)GetValue(TextTitleProperty);
		set => SetValue(TextTitleProperty, value);
	}

	public string TextContent
	{
		get => (string)GetValue(TextContentProperty);
		set => SetValue(TextContentProperty, value);
	}

	public Color TextColor
	{
		get => (Color)GetValue(TextColorProperty);
		set => SetValue(TextColorProperty, value);
	}
    public SmallText_SensorGlobal()
	{
		InitializeComponent();
        // InitializeComponent must run first because it assigns TitleText and ContentText from the
        // XAML. Each path string must match a property name exactly.
        TitleText.SetBinding(Label.TextProperty, new Binding("TextTitle", source: this));
        ContentText.SetBinding(Label.TextProperty, new Binding("TextContent", source: this));
        // The one TextColor value colors both the title and the content.
        TitleText.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: this));
        ContentText.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: this));
    }
}
