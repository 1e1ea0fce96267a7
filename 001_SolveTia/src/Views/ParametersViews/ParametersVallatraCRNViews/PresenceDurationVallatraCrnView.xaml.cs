/*
 * Binds this entry view to the shared presence-duration view model, sends the duration when the
 * button is clicked, and rewrites out-of-range or uneven values typed into the entry.
 */
using Microsoft.Maui.Controls;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;

public partial class PresenceDurationVallatraCrnView : ContentView
{
    public PresenceDurationVallatraCrnView()
    {
        InitializeComponent();
        BindingContext = PresenceDurationVallatraCrnViewModel.Instance;
    }

    private void ButtonSendNoiseBackground_Clicked(object sender, EventArgs e)
    {
        // The send is queued on the main thread, so the click handler returns without awaiting it.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await PresenceDurationVallatraCrnViewModel.Instance.SendDurationPresenceDetection();
        });
    }

    private void SfNumericEntry_OnValueChanged(object? sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs e)
    {
        if(e.NewValue > 60)
        {
            DurationDetectionPresenceEntry.Value = 60;
        }
        if(e.NewValue < 0.5)
        {
            DurationDetectionPresenceEntry.Value = 0.5;
        }
        // A value that is not a multiple of 0.5 is rounded to a whole number, so 7.3 becomes 7.
        if (e.NewValue.HasValue && e.NewValue % 0.5 != 0)
        {
            DurationDetectionPresenceEntry.Value = Math.Round((double)e.NewValue);
        }
    }
}
