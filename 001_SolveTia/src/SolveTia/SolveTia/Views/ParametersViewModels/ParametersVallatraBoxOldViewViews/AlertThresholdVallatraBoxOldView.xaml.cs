/*
 * Code-behind that hands its events to one shared view model instance. The constructor makes that
 * instance the binding context and calls SetVallatraBox on it. The handlers then pass send clicks,
 * changes to the two alert dose levels, unit picker changes and duration edits to that same
 * instance.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;

public partial class AlertThresholdVallatraBoxOldView : ContentView
{
    public AlertThresholdVallatraBoxOldView()
	{
        InitializeComponent();
        // Instance is a shared static, so values entered here stay in the view model when another
        // view is built.
        BindingContext = AlertThresholdRiumboxOldViewModel.Instance;
        AlertThresholdRiumboxOldViewModel.Instance.SetVallatraBox();
    }

    private async void ThresholdSendButton_Clicked(object sender, EventArgs e)
    {
        await AlertThresholdRiumboxOldViewModel.Instance.SendDataOnClick();
    }

    private void AlertDoseLevel1_ValueChanged(object sender, EventArgs e)
    {
        AlertThresholdRiumboxOldViewModel.Instance.AlertDoseLevel1_ValueChanged();
    }

    private void AlertDoseLevel2_ValueChanged(object sender, EventArgs e)
    {
        AlertThresholdRiumboxOldViewModel.Instance.AlertDoseLevel2_ValueChanged();
    }

    private void UnitPicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        AlertThresholdRiumboxOldViewModel.Instance.VerifyDurationValue();
    }

    private void DurationNumericTextBox_ValueChanged(object sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs numericEntryValueChangedEventArgs)
    {
        // Vérification une fois la valeur transmise au view model par la liaison
        Device.BeginInvokeOnMainThread(AlertThresholdRiumboxOldViewModel.Instance.VerifyDurationValue);
    }
}
