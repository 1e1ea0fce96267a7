/*
 * Shows a collection of Measure items in a list and raises its own Clicked event when the export
 * button is pressed, so the hosting page handles the export. The list reads ItemSource from this
 * view, while other bindings use the shared view model instance.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenComponents;

public partial class MeasureConformityRadNextGenView : ContentView
{
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Measure>), typeof(DosimetryConformityRadNextGenViewModel), null, BindingMode.TwoWay);

    public MeasureConformityRadNextGenView()
    {
        InitializeComponent();
        BindingContext = DosimetryConformityRadNextGenViewModel.Instance;
        // Setting source to this keeps the list tied to ItemSource even though BindingContext is
        // the view model.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }

    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public event EventHandler? Clicked;

    void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // Handlers receive this view as sender and empty arguments, not the original button or its
        // event data.
        Clicked?.Invoke(this, EventArgs.Empty);
    }
}
