/*
 * Shows a collection of Measure items in a list, supplied through the bindable ItemSource
 * property, while the view's binding context is the shared count-rate view model instance.
 */
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Datas.MeasuresDatas;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

public partial class CountRateVallatraCrnListViewCalibration : ContentView
{
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Measure>), typeof(CountRateViewModel), null, BindingMode.TwoWay);

    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public CountRateVallatraCrnListViewCalibration()
    {
        this.InitializeComponent();

        this.BindingContext = CountRateViewModel.Instance;

        // The binding source is this control, so the list tracks ItemSource rather than the
        // binding context, and the list exists only after InitializeComponent.
        CountRateMeasuresTableList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }
}
