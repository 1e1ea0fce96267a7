using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Converters.UnitsConverters;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

public partial class CountRateMeasureListViewPopupConformity : ContentView
{
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Measure>), typeof(AutotestConformityVallatraLightsViewModel), null, propertyChanged: null);

    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }
    public CountRateMeasureListViewPopupConformity()
    {
        InitializeComponent();

        // BindingContext is set to the shared view model only when a sensor is present in the
        // session.
        if (GlobalSession.Instance.Sensor != null)
        {
            BindingContext = AutotestConformityVallatraLightsViewModel.Instance;
        }

        // The source is this control, not the BindingContext, so the list shows whatever is
        // assigned to ItemSource even when the BindingContext is the view model.
        CountRateMeasuresTableListPopup.SetBinding(Syncfusion.Maui.ListView.SfListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
    }

    // handler for the button responsible for conformity changes
    private void Conformity_Change(object sender, EventArgs e)
    {

        var btn = (Button)sender;
        // CommandParameter must carry the measure Id. Both sides are compared as strings, so the
        // Id type and the parameter type don't need to match.
        var item = AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.FirstOrDefault(f => f.Id.ToString() == btn.CommandParameter.ToString());
        var measure = AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.IndexOf(item);

        // UNDEFINED and NOT_COMPLIANT both become COMPLIANT, and COMPLIANT becomes NOT_COMPLIANT.
        // This button never returns a measure to UNDEFINED.
        if (item.CurrentState == MEASURE_STATE.UNDEFINED || item.CurrentState == MEASURE_STATE.NOT_COMPLIANT)
        {
            // Change the measure state
            AutotestConformityVallatraLightsViewModel.Instance.MeasuresList[measure].CurrentState = MEASURE_STATE.COMPLIANT;

            // Change the visual presentation corresponding to the state
            btn.Text = AppRes.conforme;
            btn.BackgroundColor = Color.FromHex("#B1E6E8");
            btn.TextColor = Color.FromHex("#13B7BB");
            btn.BorderColor = Color.FromHex("#13B7BB");

        }
        else if (item.CurrentState == MEASURE_STATE.COMPLIANT)
        {
            // Change the measure state
            AutotestConformityVallatraLightsViewModel.Instance.MeasuresList[measure].CurrentState = MEASURE_STATE.NOT_COMPLIANT;

            // Change the visual presentation corresponding to the state
            btn.Text = AppRes.non_conforme;
            btn.BackgroundColor = Color.FromHex("#707070");
            btn.TextColor = Colors.White;
            btn.BorderColor = Color.FromHex("#E0E0E0");
        }

        // Whether the selection is acceptable depends on CurrentState, so the message and the
        // enable flags are recomputed after every toggle.
        UpdateMessageInformatif(null, null);
    }

    // Handling the informative text under the list of measures
    private void UpdateMessageInformatif(object sender, EventArgs e)
    {

        // Any earlier error highlight is cleared each time the message is recomputed.
        if (AutotestConformityVallatraLightsViewModel.Instance.LabelErrorSelected)
        {
            AutotestConformityVallatraLightsViewModel.Instance.LabelErrorSelected = false;
        }

        // A selected UNDEFINED measure counts as non-compliant. This check comes first, so any
        // such measure blocks assignment whatever the selection count.
        if (AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Any(a => (a.Selected && a.CurrentState == MEASURE_STATE.NOT_COMPLIANT) | (a.Selected && a.CurrentState == MEASURE_STATE.UNDEFINED))) // Error - At least one selected measure is not compliant
        {

            AutotestConformityVallatraLightsViewModel.Instance.InformatifText = AppRes.all_mesure_selected_notconform;

            //On the AutotestConformityVallatraLightsViewModel.Instance, the message informs that not all measurements selected are compliant
            AutotestConformityVallatraLightsViewModel.Instance.AllSelectedMeasuresCompliant = false;

            // Disabled the possibility to assign the number of the Vallatra light
            AutotestConformityVallatraLightsViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Any(a => (a.Selected && a.CurrentState == MEASURE_STATE.COMPLIANT))) // All selected measure are compliant

        {
            // Assignment is enabled only when exactly one measure is selected and it is compliant.
            // For example, two selected compliant measures give not_one_measure and keep
            // assignment disabled.
            if (AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Where(a => a.Selected).Count() > 1)
            {
                AutotestConformityVallatraLightsViewModel.Instance.InformatifText = AppRes.not_one_measure;

                //On the AutotestConformityVallatraLightsViewModel.Instance, more than one measurement is selected
                AutotestConformityVallatraLightsViewModel.Instance.AllSelectedMeasuresCompliant = false;

                // Disabled the possibility to assign the number of the Vallatra light
                AutotestConformityVallatraLightsViewModel.Instance.IsEnabledAffectSerialNumber = false;

            }
            else if (AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Where(a => a.Selected).Count() == 1)
            {
                AutotestConformityVallatraLightsViewModel.Instance.InformatifText = AppRes.all_mesure_selected_conform;

                //On the AutotestConformityVallatraLightsViewModel.Instance, the message informs that all measurements selected are compliant
                AutotestConformityVallatraLightsViewModel.Instance.AllSelectedMeasuresCompliant = true;

                // Enabled the possibility to assign the number of the Vallatra light
                AutotestConformityVallatraLightsViewModel.Instance.IsEnabledAffectSerialNumber = true;

            }
        }
        else
        {
            AutotestConformityVallatraLightsViewModel.Instance.InformatifText = AppRes.not_mesure_selected;

            // Disabled the possibility to assign the number of the Vallatra light
            AutotestConformityVallatraLightsViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
    }

    // Management of checkbox clicks
    private void CheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs stateChangedEventArgs)
    {
        // Checking or unchecking changes the selection, so the message and enable flags are
        // recomputed.
        UpdateMessageInformatif(null, null);
    }

}
