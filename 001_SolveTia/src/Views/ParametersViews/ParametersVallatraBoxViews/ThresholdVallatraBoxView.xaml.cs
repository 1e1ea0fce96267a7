/*
 * Shows the threshold settings for the box and binds to the shared ThresholdVallatraBoxViewModel
 * singleton, but only when SensorsChecker.IsVallatraBox() returns true at construction. Each event
 * handler passes its event to that same instance, whether or not the binding was set.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ThresholdVallatraBoxView : ContentView
{
    public ThresholdVallatraBoxView()
    {
        InitializeComponent();
        // The check runs once, at construction, so a view built when the test was false keeps no
        // binding context for its lifetime.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = ThresholdVallatraBoxViewModel.Instance;
        }
    }

    private async void ThresholdSendButton_Clicked(object? sender, EventArgs e)
    {
        await ThresholdVallatraBoxViewModel.Instance.SentThresholdToVallatraBox();
    }

    private void AlertDoseLevel1_ValueChanged(object? sender, EventArgs e)
    {
        ThresholdVallatraBoxViewModel.Instance.AlertDoseLevel1_ValueChanged();
    }

    private void AlertDoseLevel2_ValueChanged(object? sender, EventArgs e)
    {
        ThresholdVallatraBoxViewModel.Instance.AlertDoseLevel2_ValueChanged();
    }

    /// <summary>
    /// This fires on every property change of the picker, not only a unit selection, so the
    /// duration is rechecked each time.
    /// </summary>
    private void UnitPicker_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        ThresholdVallatraBoxViewModel.Instance.VerifyDurationValue();
    }

    private void DurationNumericTextBox_ValueChanged(object? sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs numericEntryValueChangedEventArgs)
    {
        // Vérification une fois la valeur transmise au view model par la liaison
        Device.BeginInvokeOnMainThread(ThresholdVallatraBoxViewModel.Instance.VerifyDurationValue);
    }
}
