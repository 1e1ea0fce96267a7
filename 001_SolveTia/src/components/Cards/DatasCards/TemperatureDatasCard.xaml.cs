/*
 * Card that shows a temperature title, instant value and average value through three bindable
 * string properties. The constructor loads the XAML and then binds each named child label's text
 * to the matching property on this card. Setting a property directly, or binding it from a parent
 * page, therefore updates its label.
 */
using SolveTia.Components.Labels;
using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.Maui.Cards;

namespace SolveTia.Components.Cards.DatasCards;

public partial class TemperatureDatasCard : SfCardView
{
    /// <summary>
    /// No default value is given, so each label starts with null text until a value is set.
    /// </summary>
    public static readonly BindableProperty TemperatureInstantTextProperty =
        BindableProperty.Create(nameof(TemperatureInstantText), typeof(string), typeof(DatasViewModel));

    public static readonly BindableProperty TemperatureTitleTextProperty =
        BindableProperty.Create(nameof(TemperatureTitleText), typeof(string), typeof(DatasViewModel));

    public static readonly BindableProperty TemperatureAverageTextProperty =
        BindableProperty.Create(nameof(TemperatureAverageText), typeof(string), typeof(DatasViewModel));

    public string TemperatureInstantText
    {
        get { return (string)GetValue(TemperatureInstantTextProperty); }
        set { SetValue(TemperatureInstantTextProperty, value); }
    }

    public string TemperatureTitleText
    {
        get { return (string)GetValue(TemperatureTitleTextProperty); }
        set { SetValue(TemperatureTitleTextProperty, value); }
    }

    public string TemperatureAverageText
    {
        get { return (string)GetValue(TemperatureAverageTextProperty); }
        set { SetValue(TemperatureAverageTextProperty, value); }
    }

    public TemperatureDatasCard()
    {
        // Must run first, because the named labels used below are created here.
        InitializeComponent();

        // Using this card as the binding source ignores the card's BindingContext, so the labels
        // follow only the card's own properties.
        InstantTitle.SetBinding(DatasTitleCardLabel.TextProperty, new Binding("TemperatureTitleText", source: this));
        TemperatureTextLabel.SetBinding(DatasTextCardLabel.TextProperty, new Binding("TemperatureInstantText", source: this));
        MoyenneDatas.SetBinding(SmallDatasTextCardLabel.TextProperty, new Binding("TemperatureAverageText", source: this));
    }
}
