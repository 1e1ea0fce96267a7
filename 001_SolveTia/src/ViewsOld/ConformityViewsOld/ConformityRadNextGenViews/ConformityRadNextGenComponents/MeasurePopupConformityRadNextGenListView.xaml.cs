/*
 * Shows a list of measures where each row's button toggles that measure between compliant and not
 * compliant, and each checkbox changes its selection. All state lives in the shared
 * AutotestConformityRadNextGenViewModel.Instance. Both the button handler and the checkbox handler
 * end by calling UpdateMessageInformatif. That method sets the instance's InformatifText and
 * decides whether IsEnabledAffectSerialNumber is on.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;
using Syncfusion.Maui.Buttons;
using System.Collections.ObjectModel;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenComponents;

public partial class MeasurePopupConformityRadNextGenListView : ContentView
{
    /// <summary>
    /// Bindable backing store for ItemSource, defaulting to two-way binding so a collection set
    /// from either side propagates.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create("ItemSource",
            typeof(ObservableCollection<Measure>),
            typeof(AutotestConformityRadNextGenViewModel),
            default(ObservableCollection<Measure>),
            BindingMode.TwoWay);

    public MeasurePopupConformityRadNextGenListView()
    {
        InitializeComponent();
        this.BindingContext = AutotestConformityRadNextGenViewModel.Instance;
        // The list's ItemsSource is bound with this view as the source, so it follows ItemSource
        // rather than the view-model binding context set just above.
        MeasureTableList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("ItemSource", BindingMode.Default, null, null, null, this));
    }

    private void Conformity_Change(object sender, EventArgs e)
    {
        var button = (Button)sender;

        // The measure is matched by comparing Id and CommandParameter as strings, so the button's
        // parameter must render the same text as the measure's Id.
        Measure? measureToChange = AutotestConformityRadNextGenViewModel.Instance.MeasuresList.FirstOrDefault(f => f.Id.ToString() == button.CommandParameter.ToString());
        int? indexMeasure = AutotestConformityRadNextGenViewModel.Instance.MeasuresList.IndexOf(measureToChange);

        // Undefined and not-compliant measures both become compliant; a compliant one becomes not
        // compliant; any other state leaves the measure and the button unchanged.
        if (measureToChange != null && (measureToChange.CurrentState == MEASURE_STATE.UNDEFINED || measureToChange.CurrentState == MEASURE_STATE.NOT_COMPLIANT))
        {
            AutotestConformityRadNextGenViewModel.Instance.MeasuresList[(int)indexMeasure].CurrentState = MEASURE_STATE.COMPLIANT;
            button.Text = AppRes.conforme;
            button.BackgroundColor = Color.FromHex("#B1E6E8");
            button.TextColor = Color.FromHex("#13B7BB");
            button.BorderColor = Color.FromHex("#13B7BB");
        }

        else if (measureToChange != null && measureToChange.CurrentState == MEASURE_STATE.COMPLIANT)
        {
            AutotestConformityRadNextGenViewModel.Instance.MeasuresList[(int)indexMeasure].CurrentState = MEASURE_STATE.NOT_COMPLIANT;
            button.Text = AppRes.non_conforme;
            button.BackgroundColor = Color.FromHex("#707070");
            button.TextColor = Colors.White;
            button.BorderColor = Color.FromHex("#E0E0E0");
        }

        // The validation message is recomputed after every toggle, because the change can complete
        // or break the rule that all selected measures be decided.
        UpdateMessageInformatif(sender, e);
    }

    private void UpdateMessageInformatif(object sender, EventArgs e)
    {

        // Only checked measures count toward the 1–2 selection limit enforced below.
        int nbr_total_measures_selected = AutotestConformityRadNextGenViewModel.Instance.MeasuresList.Count(a => a.Selected == true);

        if (nbr_total_measures_selected < 1)
        {
            AutotestConformityRadNextGenViewModel.Instance.InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMeasures;
            AutotestConformityRadNextGenViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (nbr_total_measures_selected > 2)
        {
            AutotestConformityRadNextGenViewModel.Instance.InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMax2Measures;
            AutotestConformityRadNextGenViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (AutotestConformityRadNextGenViewModel.Instance.MeasuresList.Count(a => a.Selected == true && (a.CurrentState == MEASURE_STATE.COMPLIANT || a.CurrentState == MEASURE_STATE.NOT_COMPLIANT)) == nbr_total_measures_selected)
        {
            AutotestConformityRadNextGenViewModel.Instance.InformatifText = "";
            AutotestConformityRadNextGenViewModel.Instance.IsEnabledAffectSerialNumber = true;

        }
        else
        {
            AutotestConformityRadNextGenViewModel.Instance.InformatifText = AppRes.AutotestConformityVallatraOpView_AllSelectedMeasuresShouldBeCompliantorNotCompliant;
            AutotestConformityRadNextGenViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
    }

    private void CheckBox_StateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
    {

        // Selection changes alter the selected count, so the same validation runs here as after a
        // conformity toggle.
        UpdateMessageInformatif(sender, stateChangedEventArgs);

    }

    /// <summary>
    /// CLR wrapper over ItemSourceProperty, the property the list's ItemsSource is bound to in the
    /// constructor.
    /// </summary>
    public ObservableCollection<Measure> ItemSource
    {
        get { return (ObservableCollection<Measure>)GetValue(ItemSourceProperty); }
        set { SetValue(ItemSourceProperty, value); }
    }
}
