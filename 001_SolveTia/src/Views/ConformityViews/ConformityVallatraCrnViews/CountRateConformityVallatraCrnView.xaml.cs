/*
 * Code-behind that passes user actions on this view to a single shared count-rate conformity view
 * model, which is also its binding context. The start/stop handler decides what to do from the
 * clicked button's current text. It sets the view model's button title, then starts or stops the
 * measurement. MeasureFinished puts the start title back after a measurement ends.
 */
using CommunityToolkit.Maui.Views;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews;

public partial class CountRateConformityVallatraCrnView : ContentView
{
    /// <summary>
    /// Created once when the type is first used.
    /// </summary>
    public static readonly CountRateConformityVallatraCrnView Instance = new CountRateConformityVallatraCrnView();
    private Button StartStopButton;
    public CountRateConformityVallatraCrnView()
    {
        InitializeComponent();
        // Binds to the view model singleton, so every instance of this view shows the same state.
        BindingContext = ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance;
    }

    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        Audio.ListenAudio.StopSound();
    }

    private void ReferenceDosimetrique_TextChanged(object sender, TextChangedEventArgs e)
    {
        ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.ChangeDosimetryReference();
    }

    public void MeasureFinished()
    {
        // Restores the start title so that the next click of the start/stop button starts a new
        // measurement.
        ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.start_measurement;
    }

    private void StartStopMeasure(object sender, EventArgs e)
    {
        // With a measure duration of 0, a click does nothing to the title or the measurement.
        if (ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.MeasureDuration != 0)
        {
            StartStopButton = (Button)sender;

            // Only text equal to the start string starts a measurement; any other text, including
            // the stop string, stops it.
            if (StartStopButton.Text == SolveTia.Resources.Strings.AppRes.start_measurement)
            {
                ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.stop_measurement;
                ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.StartMesure();
            }
            else
            {
                ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.start_measurement;
                ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.StopMesure();
            }
        }
    }

    void InputView_Completed(System.Object sender, System.EventArgs e)
    {
        // Completing the entry adds a new source, as the button handler does.
        AddElement(sender, e);
    }

    void AddElement(System.Object sender, System.EventArgs e)
    {
        ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.CountRateConformityVallatraCrnViewModel.Instance.AddNewSource();
    }
}
