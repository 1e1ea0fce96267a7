/*
 * Code-behind that forwards this view's UI events to the shared singleton view model, which it
 * sets as the binding context. The events stop audio, report changes to the reference text, add
 * sources and toggle a measurement. The view model's ButtonStartMeasurementTitle carries the
 * start/stop state, and MeasureFinished sets it back to the start label.
 */
using SolveTia.Audio;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using System.Diagnostics.CodeAnalysis;

namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews;

public partial class DosimetryConformityVallatraOpView : ContentView
{
    /// <summary>
    /// Shared instance; the constructor stays public, and every instance binds to the same view
    /// model.
    /// </summary>
    public static DosimetryConformityVallatraOpView Instance { get; } = new DosimetryConformityVallatraOpView();
    Button StartStopButton;

    public DosimetryConformityVallatraOpView()
    {
        InitializeComponent();
        this.BindingContext = DosimetryConformityVallatraOpViewModel.Instance;
    }

    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }

    private void ReferenceDosimetrique_TextChanged(object sender, TextChangedEventArgs e)
    {
        DosimetryConformityVallatraOpViewModel.Instance.ChangeDosimetryReference();
    }

    public void MeasureFinished()
    {
        DosimetryConformityVallatraOpViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
    }

    private void StartStopMeasure(object sender, EventArgs e)
    {
        // While MeasureDuration is zero, pressing the button does nothing.
        if (DosimetryConformityVallatraOpViewModel.Instance.MeasureDuration != 0)
        {
            StartStopButton = (Button)sender;

            // The button's displayed text picks the branch, so any text other than the start label
            // stops the measurement.
            if (StartStopButton.Text == AppRes.start_measurement)
            {
                DosimetryConformityVallatraOpViewModel.Instance.ButtonStartMeasurementTitle = AppRes.stop_measurement;
                DosimetryConformityVallatraOpViewModel.Instance.StartMesure();
            }
            else
            {
                DosimetryConformityVallatraOpViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
                DosimetryConformityVallatraOpViewModel.Instance.StopMesure();
            }
        }
    }

    private void InputView_Completed(object sender, EventArgs e)
    {
        // Completing the entry adds a source, just as AddElement does.
        AddElement(sender, e);
    }

    private void AddElement(object sender, EventArgs e)
    {
        DosimetryConformityVallatraOpViewModel.Instance.AddNewSource();
    }
}
