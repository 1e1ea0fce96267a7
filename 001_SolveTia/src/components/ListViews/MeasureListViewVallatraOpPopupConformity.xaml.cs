/*
 * Shows a list of measures and lets the user mark each one compliant or not compliant, and select
 * them with checkboxes, for the AutotestConformityVallatraOpViewModel singleton. The ListView
 * takes its rows from this view's ItemSource property, while the event handlers read and write the
 * singleton's MeasuresList directly. After each state toggle or checkbox change,
 * UpdateMessageInformatif recounts the selection and sets the singleton's InformatifText and
 * IsEnabledAffectSerialNumber, which gate assigning a serial number.
 */
using System.Collections.ObjectModel;

namespace SolveTia.Components.ListViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MeasureListViewVallatraOpPopupConformity : ContentView
{
    public MeasureListViewVallatraOpPopupConformity()
    {
        InitializeComponent();

        // XAML bindings without an explicit source resolve against the shared singleton.
        BindingContext = ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance;

        // Source is this view, so the list follows ItemSource rather than the BindingContext set
        // above.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding("ItemSource", source: this));
    }

    /// <summary>
    /// Cycles the clicked measure's state: UNDEFINED or NOT_COMPLIANT becomes COMPLIANT, and
    /// COMPLIANT becomes NOT_COMPLIANT, so this button never returns a measure to UNDEFINED. The
    /// button's text and colours are restyled here directly rather than through a binding.
    /// </summary>
    private void Conformity_Change(object sender, EventArgs e)
    {
        Button SelectBtn = (Button)sender;

        // The measure is found by comparing Id and CommandParameter as strings.
        Datas.MeasuresDatas.Measure measure = ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList.FirstOrDefault(f => f.Id.ToString() == SelectBtn.CommandParameter.ToString());
        int index = ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList.IndexOf(measure);

        if (measure.CurrentState == Datas.MeasuresDatas.MEASURE_STATE.UNDEFINED || measure.CurrentState == Datas.MeasuresDatas.MEASURE_STATE.NOT_COMPLIANT)
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList[index].CurrentState = Datas.MeasuresDatas.MEASURE_STATE.COMPLIANT;
            SelectBtn.Text = SolveTia.Resources.Strings.AppRes.conforme;
            SelectBtn.BackgroundColor = Color.FromHex("#B1E6E8");
            SelectBtn.TextColor = Color.FromHex("#13B7BB");
            SelectBtn.BorderColor = Color.FromHex("#13B7BB");
        }
        else if (measure.CurrentState == Datas.MeasuresDatas.MEASURE_STATE.COMPLIANT)
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList[index].CurrentState = Datas.MeasuresDatas.MEASURE_STATE.NOT_COMPLIANT;
            SelectBtn.Text = SolveTia.Resources.Strings.AppRes.non_conforme;
            SelectBtn.BackgroundColor = Color.FromHex("#707070");
            SelectBtn.TextColor = Colors.White;
            SelectBtn.BorderColor = Color.FromHex("#E0E0E0");
        }
        // States feed the last check in UpdateMessageInformatif, so the message is recomputed
        // after every toggle.
        UpdateMessageInformatif(null, null);
    }
    /// <summary>
    /// Accepts only one or two selected measures, each already COMPLIANT or NOT_COMPLIANT. Zero
    /// selected, or three or more, gives a guidance text and disables the action. For example, with
    /// two selected, one COMPLIANT and one UNDEFINED, the third test counts 1, which is not 2, so
    /// the else branch shows the "all must be compliant or not compliant" text.
    /// </summary>
    private void UpdateMessageInformatif(object sender, EventArgs e)
    {
        int nbrSelected = ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList.Count(a => a.Selected == true);

        if (nbrSelected < 1)
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.AutotestConformityVallatraOpView_SelectMeasures;
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (nbrSelected > 2)
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.AutotestConformityVallatraOpView_SelectMax2Measures;
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.MeasuresList.Count(a => a.Selected == true && (a.CurrentState == Datas.MeasuresDatas.MEASURE_STATE.COMPLIANT || a.CurrentState == Datas.MeasuresDatas.MEASURE_STATE.NOT_COMPLIANT)) == nbrSelected)
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.InformatifText = "";
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.IsEnabledAffectSerialNumber = true;
        }
        else
        {
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.InformatifText = SolveTia.Resources.Strings.AppRes.AutotestConformityVallatraOpView_AllSelectedMeasuresShouldBeCompliantorNotCompliant;
            ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
    }
    /// <summary>
    /// Selecting or clearing a measure changes nbrSelected, so the message is recomputed.
    /// </summary>
    private void CheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs e)
    {
        UpdateMessageInformatif(null, null);
    }

    public ObservableCollection<Datas.MeasuresDatas.Measure> ItemSource

    {
        get => (ObservableCollection<Datas.MeasuresDatas.Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }
    /// <summary>
    /// Defaults to null with two-way binding.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty =
    BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Datas.MeasuresDatas.Measure>), typeof(ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel), default(ObservableCollection<Datas.MeasuresDatas.Measure>), BindingMode.TwoWay);
}
