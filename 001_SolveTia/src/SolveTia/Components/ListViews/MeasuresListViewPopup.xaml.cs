/*
 * Shows a Syncfusion list of measures whose items come from this view's own ItemSource property,
 * with the shared DatasViewModel singleton as binding context. The conformity button handler
 * toggles a measure's state in the view model's ListOfMeasures and restyles that button. Per-item
 * selection and a three-state select-all checkbox keep each other in step, using the skip flag so
 * each side's updates don't trigger the other. After each change, UpdateMessageInformatif
 * recomputes the informative text and AreMeasureUndefined from the selected measures, then asks
 * the view model to refresh export button visibility.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.CalibrationViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

public partial class MeasuresListViewpopUp : ContentView
{
    /// <summary>
    /// Registered with DatasViewModel as the declaring type, with a null default and two-way
    /// binding by default.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty =
      BindableProperty.Create("ItemSource", typeof(ObservableCollection<Measure>), typeof(DatasViewModel), null, BindingMode.TwoWay);
    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    /// <summary>
    /// Set while one handler is changing the selection or the checkbox, so the StateChanged events
    /// this raises on the other side are ignored.
    /// </summary>
    bool skip;

    public MeasuresListViewpopUp()
    {
        InitializeComponent();
        BindingContext = DatasViewModel.Instance;
        // The source is given explicitly because BindingContext points at the view model, not at
        // this view.
        MeasureTableList.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
    }

    void Conformity_Change(object sender, EventArgs e)
    {
        Button button = sender as Button;
        // The measure is found by comparing its Id with the button's CommandParameter as strings.
        Measure measurement = DatasViewModel.Instance.ListOfMeasures.FirstOrDefault(f => f.Id.ToString() == button.CommandParameter.ToString());
        int index = DatasViewModel.Instance.ListOfMeasures.IndexOf(measurement);

        // UNDEFINED and NOT_COMPLIANT both become COMPLIANT, and COMPLIANT becomes NOT_COMPLIANT.
        // Once toggled, a measure therefore alternates between the two and never returns to
        // UNDEFINED here.
        if (measurement.CurrentState == MEASURE_STATE.UNDEFINED || measurement.CurrentState == MEASURE_STATE.NOT_COMPLIANT)
        {
            DatasViewModel.Instance.ListOfMeasures[index].CurrentState = MEASURE_STATE.COMPLIANT;
            button.Text = SolveTia.Resources.Strings.AppRes.conforme;
            button.BackgroundColor = Color.FromHex("#B1E6E8");
            button.TextColor = Color.FromHex("#13B7BB");
            button.BorderColor = Color.FromHex("#13B7BB");
        }
        else if (measurement.CurrentState == MEASURE_STATE.COMPLIANT)
        {
            DatasViewModel.Instance.ListOfMeasures[index].CurrentState = MEASURE_STATE.NOT_COMPLIANT;
            button.Text = SolveTia.Resources.Strings.AppRes.non_conforme;
            button.BackgroundColor = Color.FromHex("#707070");
            button.TextColor = Colors.White;
            button.BorderColor = Color.FromHex("#E0E0E0");
        }

        // The message depends on measure states, so it is recomputed after each toggle.
        UpdateMessageInformatif(null, null);
    }

    void UpdateMessageInformatif(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        // Any calibration error label is cleared on every update.
        if(DatasViewModel.Instance.LabelErrorSelectedCalibration == true)
        {
            DatasViewModel.Instance.LabelErrorSelectedCalibration = false;
        }

        // A selected measure is undefined
        if (DatasViewModel.Instance.ListOfMeasures.Any(a => a.Selected && a.CurrentState == MEASURE_STATE.UNDEFINED))
        {
            DatasViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.all_selected_measure_not_defined;
            DatasViewModel.Instance.AreMeasureUndefined = true;
        }
        // A selected measure is NOT_COMPLIANT
        else if (DatasViewModel.Instance.ListOfMeasures.Any(a => a.Selected && a.CurrentState == MEASURE_STATE.NOT_COMPLIANT))
        {
            DatasViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.all_mesure_selected_notconform;
            DatasViewModel.Instance.AreMeasureUndefined = false;
        }
        // All selected measures are COMPLIANT
        else if (DatasViewModel.Instance.ListOfMeasures.Any(a => a.Selected && a.CurrentState == MEASURE_STATE.COMPLIANT))
        {
            // Six selected compliant measures, for example, exceed the limit of five, so the limit
            // message is shown and AreMeasureUndefined is set true, the same flag the undefined
            // case uses.
            if (DatasViewModel.Instance.ListOfMeasures.Where(a => a.Selected && a.CurrentState == MEASURE_STATE.COMPLIANT).ToList().Count > 5)
            {
                DatasViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.max_five_measures_compliant_selected;
                DatasViewModel.Instance.AreMeasureUndefined = true;
            }
            else
            {
                DatasViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.all_mesure_selected_conform;
                DatasViewModel.Instance.AreMeasureUndefined = false;
            }         
        }
        //No measure selected
        else
        {
            // AreMeasureUndefined keeps whatever value it had before.
            DatasViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.not_mesure_selected;
        }

        DatasViewModel.Instance.SetExportButtonsVisibility();
    }

    void Element_OnHandlerChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        // The selected count decides which of the checkbox's three states to show.
        int totalmeasurement = DatasViewModel.Instance.ListOfMeasures.Count;
        int numberofselectedmeasures = 0;
        DatasViewModel.Instance.ListOfMeasures.ToList().ForEach(m =>
        {
            if (m.Selected)
                numberofselectedmeasures++;
        });

        // Setting IsChecked below raises SelectAll_StateChanged, which sees skip set and only
        // refreshes export visibility.
        if (!skip)
        {
            skip = true;
            if (totalmeasurement == numberofselectedmeasures)
            {
                selectAll.IsChecked = true;
                selectAll.TickColor = Colors.White;
            }
            else if (numberofselectedmeasures == 0)
            {
                selectAll.IsChecked = false;
                selectAll.TickColor = Colors.White;
            }
            else
            {
                // Null is the indeterminate state for a partial selection, drawn with a different
                // tick color.
                selectAll.IsChecked = null;
                selectAll.TickColor = Color.FromHex("#13b7bb");
            }
            UpdateMessageInformatif(null, null);
            skip = false;
        }
        else
        {
            selectAll.TickColor = Colors.White;
        }
        // Runs in both branches, so in the non-skip path the message is computed twice.
        UpdateMessageInformatif(null, null);
    }

    void SelectAll_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        if (!skip)
        {
            skip = true;
            // Checked selects every measure and unchecked clears them all. An indeterminate result
            // is forced back to unchecked and everything is cleared, and skip stops that reset
            // from re-entering this handler.
            if (e.IsChecked == true)
                DatasViewModel.Instance.ListOfMeasures.ToList().ForEach(m => { m.Selected = true; });
            else if (e.IsChecked == false)
                DatasViewModel.Instance.ListOfMeasures.ToList().ForEach(m => { m.Selected = false; });
            else
            {
                selectAll.IsChecked = false;
                DatasViewModel.Instance.ListOfMeasures.ToList().ForEach(m => { m.Selected = false; });
            }

            // Refreshes rows from 0 to the list count so item templates redraw the new Selected
            // values.
            MeasureTableList.RefreshItem(0, DatasViewModel.Instance.ListOfMeasures.Count, true);
            UpdateMessageInformatif(null, null);
            skip = false;
        }
        // Runs even when skip is set, so export visibility follows the checkbox in every case.
        DatasViewModel.Instance.SetExportButtonsVisibility();
    }
}
