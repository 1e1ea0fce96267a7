/*
 * Shows a collection of Measure items, which a parent supplies through the two-way ItemSource
 * property, and passes the export button's click on to anyone subscribed to Clicked.
 */
using System.Collections.ObjectModel;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxComponents;

public partial class MeasureConformityVallatraBoxListView : ContentView
{
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Measure>), typeof(DosimetryConformityVallatraBoxViewModel), null, BindingMode.TwoWay);

    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public event EventHandler Clicked;

    public MeasureConformityVallatraBoxListView()
    {
        InitializeComponent();

        BindingContext = DosimetryConformityVallatraBoxViewModel.Instance;
        
        // The binding names this control as its source, so the list follows ItemSource even though
        // BindingContext points at the shared view model.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
    }

    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // Subscribers receive the whole view as sender, not the button.
        Clicked?.Invoke(this, EventArgs.Empty);
    }
}
