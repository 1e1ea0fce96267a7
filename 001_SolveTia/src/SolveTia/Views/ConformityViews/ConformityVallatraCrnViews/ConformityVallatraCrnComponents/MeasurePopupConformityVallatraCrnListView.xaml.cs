/*
 * Shows a list of measures whose buttons toggle each measure between compliant and not compliant,
 * and keeps an informational message and the serial-number assignment flag on the shared
 * view-model instance in step with the selection. The list displays the bindable ItemSource
 * collection, but both event handlers read and write the singleton's MeasuresList. Each button
 * click or checkbox change ends by re-checking the selection rules.
 */
using Microsoft.Maui.Controls.Shapes;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels;
using SolveTia.Resources.Strings;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnComponents;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MeasurePopupConformityVallatraCrnListView : ContentView
{
    /// <summary>
    /// Two-way by default, so a collection the view assigns to ItemSource is pushed back to the
    /// bound source.
    /// </summary>
    public static readonly BindableProperty ItemSourceProperty =
        BindableProperty.Create(propertyName: nameof(ItemSource), returnType: typeof(System.Collections.ObjectModel.ObservableCollection<Measure>),
            declaringType: typeof(ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.AutotestConformityVallatraBoxViewModel), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);

    public System.Collections.ObjectModel.ObservableCollection<Measure> ItemSource
    {
        get => (System.Collections.ObjectModel.ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public MeasurePopupConformityVallatraCrnListView()
    {
        InitializeComponent();
        BindingContext = AutotestConformityVallatraCrnViewModel.Instance;
        // The source is set to this view because the BindingContext is the view-model singleton,
        // so a plain path would resolve ItemSource against the view model.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }

    private void Conformity_Change(object sender, EventArgs e)
    {
        var button = (Button)sender;
        // Matches the measure by comparing the Id and the button's CommandParameter as strings;
        // when nothing matches, item is null and index is -1, so both branches check item first.
        var item = AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.FirstOrDefault(f => f.Id.ToString() == button.CommandParameter.ToString());
        var index = AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.IndexOf(item);
        // UNDEFINED and NOT_COMPLIANT both become COMPLIANT, and COMPLIANT becomes NOT_COMPLIANT,
        // so this handler never returns a measure to UNDEFINED.
        if (item != null && ((item.CurrentState == MEASURE_STATE.UNDEFINED) || (item.CurrentState == MEASURE_STATE.NOT_COMPLIANT)))
        {
            // The button's text and colours are set here directly, alongside the state change.
            AutotestConformityVallatraCrnViewModel.Instance.MeasuresList[index].CurrentState = MEASURE_STATE.COMPLIANT;
            button.Text = AppRes.conforme;
            button.BackgroundColor = Color.FromArgb("#B1E6E8");
            button.TextColor = Color.FromArgb("#13B7BB");
            button.BorderColor = Color.FromArgb("#13B7BB");
        }
        else if (item != null && item.CurrentState == MEASURE_STATE.COMPLIANT)
        {
            AutotestConformityVallatraCrnViewModel.Instance.MeasuresList[index].CurrentState = MEASURE_STATE.NOT_COMPLIANT;
            button.Text = AppRes.non_conforme;
            button.BackgroundColor = Color.FromArgb("#707070");
            button.TextColor = Colors.White;
            button.BorderColor = Color.FromArgb("#E0E0E0");
        }

        UpdateMessageInformatif(sender, e);
    }

    /// <summary>
    /// Enables serial-number assignment only when one or two measures are selected and every
    /// selected one is rated; for example, two selected with one still UNDEFINED gives a rated
    /// count of 1, not 2, so the last branch runs.
    /// </summary>
    void UpdateMessageInformatif(object sender, EventArgs e)
    {
        var maxSelectedAllowedMeasures = AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.Count(a => a.Selected);

        if (maxSelectedAllowedMeasures < 1)
        {
            AutotestConformityVallatraCrnViewModel.Instance.InformatifText = (AppRes.AutotestConformityVallatraOpView_SelectMeasures);
            AutotestConformityVallatraCrnViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (maxSelectedAllowedMeasures > 2)
        {
            AutotestConformityVallatraCrnViewModel.Instance.InformatifText = AppRes.AutotestConformityVallatraOpView_SelectMax2Measures;
            AutotestConformityVallatraCrnViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (AutotestConformityVallatraCrnViewModel.Instance.MeasuresList.Count(a => a.Selected && ((a.CurrentState == MEASURE_STATE.COMPLIANT) || (a.CurrentState == MEASURE_STATE.NOT_COMPLIANT))) == maxSelectedAllowedMeasures)
        {
            AutotestConformityVallatraCrnViewModel.Instance.InformatifText = "";
            AutotestConformityVallatraCrnViewModel.Instance.IsEnabledAffectSerialNumber = true;
        }
        else
        {
            AutotestConformityVallatraCrnViewModel.Instance.InformatifText = AppRes.AutotestConformityVallatraOpView_AllSelectedMeasuresShouldBeCompliantorNotCompliant;
            AutotestConformityVallatraCrnViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
    }

    /// <summary>
    /// The checkbox only changes which measures are selected, so only the message and flag are
    /// recomputed here.
    /// </summary>
    private void CheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs stateChangedEventArgs)
    {
        UpdateMessageInformatif(sender, stateChangedEventArgs);
    }
}
