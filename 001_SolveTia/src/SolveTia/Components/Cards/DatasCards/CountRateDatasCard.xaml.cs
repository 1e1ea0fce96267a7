/*
 * Shows count rate values on a card by exposing bindable properties that a page can bind, then
 * forwarding them into named child labels. The constructor builds the XAML tree first and then
 * binds CountRateLabel's text and flex basis and MoyenneDatas's text to the card's own properties,
 * so later changes to those properties reach the labels.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Resources.Strings;
using Syncfusion.Maui.Cards;
using Syncfusion.Maui.ListView;
using SolveTia.Components.Labels;
using Microsoft.Maui.Controls.Shapes;

namespace SolveTia.Components.Cards.DatasCards;

/// <summary>
/// A card control that displays the count rate data.
/// </summary>
public partial class CountRateDatasCard : SfCardView
{
    /// <summary>
    /// Each property is registered with BindingMode.TwoWay as its default, so outside bindings on
    /// the card are two-way unless they state their own mode.
    /// </summary>
    public static readonly BindableProperty DatasCountRateInstantTextProperty = BindableProperty.Create(nameof(DatasCountRateInstantText), typeof(string), typeof(DatasViewModel), null,
        BindingMode.TwoWay, null, null, null, null, null);
    public static readonly BindableProperty DatasCountRatePowTextProperty = BindableProperty.Create(nameof(DatasCountRatePowText), typeof(string), typeof(DatasViewModel), null,
        BindingMode.TwoWay, null, null, null, null, null);
    public static readonly BindableProperty DatasCountRateAverageTextProperty = BindableProperty.Create(nameof(DatasCountRateAverageText), typeof(string), typeof(DatasViewModel), null,
        BindingMode.TwoWay, null, null, null, null, null);
    public static readonly BindableProperty DatasWidthProperty = BindableProperty.Create(nameof(DatasWidth), typeof(FlexBasis), typeof(DatasViewModel), null,
        BindingMode.TwoWay, null, null, null, null, null);

    /// <summary>
    /// Initializes a new instance of the CountRateDatasCard class.
    /// </summary>
    public CountRateDatasCard()
    {
        // Must run before the bindings below, because it creates CountRateLabel and MoyenneDatas.
        InitializeComponent();

        // Source is the card itself and not its BindingContext, so the label follows
        // DatasCountRateInstantText whatever context the card inherits.
        CountRateLabel.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = nameof(DatasCountRateInstantText),
            Mode = BindingMode.Default
        });

        // Applies the current width at once, and the binding that follows keeps the basis in step
        // with later DatasWidth changes.
        FlexLayout.SetBasis(CountRateLabel, DatasWidth);
        CountRateLabel.SetBinding(FlexLayout.BasisProperty, new Binding
        {
            Source = this,
            Path = nameof(DatasWidth),
            Mode = BindingMode.Default
        });

        MoyenneDatas.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = nameof(DatasCountRateAverageText),
            Mode = BindingMode.Default
        });
    }

    /// <summary>
    /// The wrappers only read and write the bindable values; SetValue raises the change
    /// notification that the internal bindings listen to.
    /// </summary>
    public string DatasCountRateInstantText
    {
        get => (string)GetValue(DatasCountRateInstantTextProperty);
        set => SetValue(DatasCountRateInstantTextProperty, value);
    }

    public string DatasCountRatePowText
    {
        get => (string)GetValue(DatasCountRatePowTextProperty);
        set => SetValue(DatasCountRatePowTextProperty, value);
    }

    public string DatasCountRateAverageText
    {
        get => (string)GetValue(DatasCountRateAverageTextProperty);
        set => SetValue(DatasCountRateAverageTextProperty, value);
    }

    public FlexBasis DatasWidth
    {
        get => (FlexBasis)GetValue(DatasWidthProperty);
        set => SetValue(DatasWidthProperty, value);
    }
}
