/*
 * Drives a count-rate calibration page by forwarding every click to the shared CountRateViewModel
 * singleton, which holds the measurement state, the button title and the measure list; the page
 * binds to it only for Vallatra CRN sensors.
 */
using SolveTia.Audio;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Views.PopUps;

namespace SolveTia.Views.CalibrationViews;

public partial class CountRateView
{
    public CountRateView()
    {
        InitializeComponent();

        // Otherwise BindingContext stays unset, yet the handlers still call the singleton
        // directly.
        if (SensorsChecker.IsVallatraCrn())
        {
            BindingContext = CountRateViewModel.Instance;
        }
    }
    
    //Lance ou arrête la mesure
    private void StartStopMeasure(object sender, EventArgs e)
    {
        // With a zero duration the click is ignored, so nothing starts or stops.
        if (CountRateViewModel.Instance.MeasureDuration != 0)
        {
            // The cast throws if a control other than a BlueDosimetryButton raises this event.
            StartStopButton = (Components.Buttons.BlueDosimetryButton)sender;
        
            // The direction comes from the button's current text, which the title set below must
            // keep in step.
            if (StartStopButton.Text == AppRes.start_measurement)
            {
                CountRateViewModel.Instance.ButtonStartMeasurementTitle = AppRes.stop_measurement;
                CountRateViewModel.Instance.StartMesure();
            }
            else
            {
                CountRateViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
                CountRateViewModel.Instance.StopMesure();
            }
        }
    }
    
    // Bouton du son : arrête le son
    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }
    
    //Ouvre la fenêtre d'export des mesures
    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // An empty list shows the error label instead of the popup.
        if (CountRateViewModel.Instance.ListOfMeasures.Count > 0)
        {
            ExportMeasurePopUpCountRateVallatraCrnCalibration.Instance.Show(false);
            CountRateViewModel.Instance.IsVisibleLabelErrorNoMeasure = false;
        }
        else
        {
            CountRateViewModel.Instance.IsVisibleLabelErrorNoMeasure = true;
        }
    }
    
    //Suggestion du facteur de calibration
    private void SuggestCalibrationFactor(object sender, EventArgs e)
    {
        CountRateViewModel.Instance.SuggestCalibrationFactor();
    }
    
    //Recalibration 
    private void Recalibrate(object sender, EventArgs e)
    {
        CountRateViewModel.Instance.Recalibrate();
    }
}
