/*
 * Shows a host-supplied measure collection in a list whose other bindings use the shared dosimetry
 * view model, and passes the export button's click up to the host.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Converters;
using SolveTia.ViewModels.CalibrationViewModels;
using System;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

public partial class MeasuresListViewCalibration : ContentView
{
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
        nameof(ItemSource),
        typeof(ObservableCollection<Measure>),
        typeof(DosimetryViewModel));

    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public event EventHandler Clicked;

    public MeasuresListViewCalibration()
    {
        InitializeComponent();
        BindingContext = DosimetryViewModel.Instance;
        // Setting source to this keeps the list bound to the host's collection, even though
        // BindingContext is the view model.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }

    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // Nothing happens when no handler is attached.
        Clicked?.Invoke(this, EventArgs.Empty);
    }
}
