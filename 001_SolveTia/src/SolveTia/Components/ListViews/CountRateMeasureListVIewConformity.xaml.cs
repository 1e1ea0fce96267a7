/*
 * Shows a list of measures. Callers bind an ObservableCollection of Measure to ItemSource. The
 * constructor sets BindingContext to the shared counting-measure view model and points the inner
 * ListView at ItemSource.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

public partial class CountRateMeasureListViewConformity : ContentView
{
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create(nameof(ItemSource),
            typeof(ObservableCollection<Datas.MeasuresDatas.Measure>),
            typeof(CountingMeasureConformityVallatraLightsViewModel),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: null);

    public ObservableCollection<Datas.MeasuresDatas.Measure> ItemSource
    {
        get => (ObservableCollection<Datas.MeasuresDatas.Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public CountRateMeasureListViewConformity()
	{
		InitializeComponent();
        BindingContext = CountingMeasureConformityVallatraLightsViewModel.Instance;

        // Because the binding's source is this control, the ListView follows the control's
        // ItemSource rather than the view model in BindingContext.
        CountRateMeasuresTableList.SetBinding(ListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
    }
}
