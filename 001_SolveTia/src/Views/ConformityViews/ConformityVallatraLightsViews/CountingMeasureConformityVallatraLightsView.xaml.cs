/*
 * Toggles a sensor measurement on this view, using the shared view model's button text as the
 * on/off state. Starting sends a serialized frame over USB first, when an RDetect model exists,
 * then starts the view model. Stopping, or MeasureFinished, puts the start text back.
 */
using SolveTia.Audio;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.Trames;

namespace SolveTia.Views.ConformityViews.ConformityVallatraLightsViews;

public partial class CountingMeasureConformityVallatraLightsView : ContentView
{

    /// <summary>
    /// Built once at type load, but the public constructor still allows other instances.
    /// </summary>
    public static CountingMeasureConformityVallatraLightsView Instance { get; } = new CountingMeasureConformityVallatraLightsView();


    public CountingMeasureConformityVallatraLightsView()
    {
        InitializeComponent();
        // Without an RDetect instance no binding context is set, though the handlers below still
        // use the view model singleton directly.
        if (RDetectModel.Instance != null) {
            BindingContext = CountingMeasureConformityVallatraLightsViewModel.Instance;
        }
    }

    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }
    /// <summary>
    /// Resets only the label and does not call StopMesure, so the next tap takes the start branch.
    /// </summary>
    public void MeasureFinished()
    {
        CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure = AppRes.start_measurement;
    }
    private async void StartMeasure(object sender, EventArgs e)
    {

        if (CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure == AppRes.start_measurement)
        {
            if (RDetectModel.Instance != null)
            {
                // Awaited before the text flips, so the frame is sent before StartMesure runs.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)210, null, null));
            }
            CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure = AppRes.stop_measurement;
            CountingMeasureConformityVallatraLightsViewModel.Instance.StartMesure();
        }
        else
        {
            CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure = AppRes.start_measurement;
            CountingMeasureConformityVallatraLightsViewModel.Instance.StopMesure();
        }
    }
}
