/*
 * Shows the measures in a popup list, lets the user toggle each one between compliant and not
 * compliant, and keeps the shared view model's message and serial-number button in step. The rows
 * come from the bindable ItemSource, but toggles and checks read and write the singleton view
 * model's MeasuresList, so both must hold the same measures. Every toggle and every checkbox
 * change ends in UpdateMessageInformatif, which rebuilds the message from the whole list.
 */
#nullable enable
using SolveTia.Datas.MeasuresDatas;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Linq;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using System.Collections.ObjectModel;
namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxComponents;

public partial class MeasurePopupConformityVallatraBoxListView : ContentView
{
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<Measure>), typeof(AutotestConformityVallatraBoxViewModel), null, BindingMode.TwoWay);
    public ObservableCollection<Measure> ItemSource
    {
        get => (ObservableCollection<Measure>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    public MeasurePopupConformityVallatraBoxListView()
	{
		InitializeComponent();
        BindingContext = AutotestConformityVallatraBoxViewModel.Instance;
        // Binding with source: this makes the inner list follow this control's ItemSource even
        // though BindingContext was just set to the view model.
        MeasureTableList.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ItemSource), source: this));
    }

    private void Conformity_Change(object sender, EventArgs e)
    {
        Button button = (Button)sender;
        // The button's CommandParameter must carry the measure Id, since both are compared as
        // strings; with no match resultat is null and IndexOf gives -1, which is only used inside
        // the null-checked branches below.
        var resultat = AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.FirstOrDefault(f => f.Id.ToString() == button.CommandParameter.ToString());
        var i = AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.IndexOf(resultat);

        // UNDEFINED and NOT_COMPLIANT both become COMPLIANT, so an untouched measure starts at
        // compliant; any other state leaves the measure and the button unchanged.
        if (resultat != null && (resultat.CurrentState == MEASURE_STATE.UNDEFINED || resultat.CurrentState == MEASURE_STATE.NOT_COMPLIANT))
        {
            // set measure state
            AutotestConformityVallatraBoxViewModel.Instance.MeasuresList[i].CurrentState =
                MEASURE_STATE.COMPLIANT;

            // button ui change
            button.Text = AppRes.conforme;
            // The button's text and colours are set here by hand to match the new state.
            button.BackgroundColor = Color.FromHex("#B1E6E8");
            button.TextColor = Color.FromHex("#13B7BB");
            button.BorderColor = Color.FromHex("#13B7BB");
        }
        else if (resultat != null && resultat.CurrentState == MEASURE_STATE.COMPLIANT)
        {
            // set measure state
            AutotestConformityVallatraBoxViewModel.Instance.MeasuresList[i].CurrentState =
                MEASURE_STATE.NOT_COMPLIANT;

            // button ui change
            button.Text = AppRes.non_conforme;
            button.BackgroundColor = Color.FromHex("#707070");
            button.TextColor = Colors.White;
            button.BorderColor = Color.FromHex("#E0E0E0");
        }

        // retrieve number of selected and verify if they are compliant or not
        UpdateMessageInformatif(sender, e);
    }

    private void UpdateMessageInformatif(object sender, EventArgs e)
    {
        // Only selected measures count, so toggling an unselected measure can change the button
        // state only through the checks below.
        int numberSelected = AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.Count(a => a.Selected);

        if (numberSelected < 1)
        {
            AutotestConformityVallatraBoxViewModel.Instance.InformatifText = AppRes.
                AutotestConformityVallatraOpView_SelectMeasures;
            AutotestConformityVallatraBoxViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
        else if (numberSelected > 2)
        {
            AutotestConformityVallatraBoxViewModel.Instance.InformatifText = AppRes.
                AutotestConformityVallatraOpView_SelectMax2Measures;
            AutotestConformityVallatraBoxViewModel.Instance.IsEnabledAffectSerialNumber = false;

        }
        else if (AutotestConformityVallatraBoxViewModel.Instance.MeasuresList.Count(a => a.Selected && (a.CurrentState == MEASURE_STATE.COMPLIANT || a.CurrentState == MEASURE_STATE.NOT_COMPLIANT)) == numberSelected)
        {
            AutotestConformityVallatraBoxViewModel.Instance.InformatifText = "";
            AutotestConformityVallatraBoxViewModel.Instance.IsEnabledAffectSerialNumber = true;
        }
        else
        {
            AutotestConformityVallatraBoxViewModel.Instance.InformatifText = AppRes.
                AutotestConformityVallatraOpView_AllSelectedMeasuresShouldBeCompliantorNotCompliant;

            AutotestConformityVallatraBoxViewModel.Instance.IsEnabledAffectSerialNumber = false;
        }
    }

    private void CheckBox_StateChanged(object sender, Syncfusion.Maui.Buttons.StateChangedEventArgs stateChangedEventArgs)
    {
        // A checkbox change only recomputes the message; the event args are passed on but never
        // read.
        UpdateMessageInformatif(sender, stateChangedEventArgs);
    }
}
