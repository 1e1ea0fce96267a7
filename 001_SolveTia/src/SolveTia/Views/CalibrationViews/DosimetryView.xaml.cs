/*
 * Code-behind for a calibration dosimetry screen that forwards user actions to the shared
 * DosimetryViewModel singleton, which also serves as the view's binding context. Starting and
 * stopping a measurement is decided by the clicked button's text, and the view model's button
 * title is switched before the measurement call. MeasureFinished resets that title so the next
 * click starts a new measurement. The view itself is reached through the lazily built static
 * Instance.
 */
using SolveTia.Components.Buttons;
using SolveTia.Resources.Strings;
using Syncfusion.Maui.Inputs;
using SolveTia.Audio;

namespace SolveTia.Views.CalibrationViews;

public partial class DosimetryView : ContentView
{
    Button StartStopButton;
    /// <summary>
    /// Backing field for Instance; it stays null until the getter first runs.
    /// </summary>
    static DosimetryView recalibrationview;

    public DosimetryView()
    {
        InitializeComponent();
        // Every DosimetryView binds to the same view model instance, so they share measurement
        // state.
        base.BindingContext = ViewModels.CalibrationViewModels.DosimetryViewModel.Instance;

        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.EnableSendButton();

        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.UpdateSoundButton();
    }
    public async void StartStopMeasure(object sender, EventArgs e)
    {
        // With a measure duration of zero, the click is ignored and nothing is started or stopped.
        if(ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.MeasureDuration != 0)
        {
            StartStopButton = (Button)sender;
            // The toggle is decided by the button's current label: if it matches the localized
            // start text, a measurement starts; any other label stops one.
            if (StartStopButton.Text == AppRes.start_measurement)
            {
                ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.ButtonStartMeasurementTitle = AppRes.stop_measurement;
                ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.StartMesure();
            }
            else
            {
                ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;
                ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.StopMesure();
            }
        }
    }

    public void MeasureFinished()
    {
        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.ButtonStartMeasurementTitle = AppRes.start_measurement;

    }

    void SuggestCalibrationFactor(object sender, EventArgs e)
    {
        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.SuggestCalibrationFactor();
    }

    void Recalibrate(object sender, EventArgs e)
    {
        // The task is neither awaited nor observed, so the click handler returns at once.
        Task.Run(() =>
        {
           return ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.Recalibrate();
        });
    }

    private void NewFactorEntry_ValueChanged(object sender, NumericEntryValueChangedEventArgs e)
    {
        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.VerifyMaximumNewCalibrationFactor();
    }

    private void TheoricalEntry_ValueChange(object sender, EventArgs e)
    {
        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.VerifyMaximumNewTheoricalDose();
    }

    private void ExportMeasureButton_Clicked(object sender, EventArgs e)
    {
        // An empty measure list shows the error label instead of the export popup.
        if(ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.ListOfMeasures.Count <= 0)
        {
            ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.IsVisibleLabelErrorNoMeasure = true;
            return;
        }
        PopUps.ExportMeasurePopUp.Instance.Show(false);
        ViewModels.CalibrationViewModels.DosimetryViewModel.Instance.IsVisibleLabelErrorNoMeasure = false;
    }

    private void NewFactorEntry_Focused(object sender, FocusEventArgs e)
    {
    }

    private void NewFactorEntry_Unfocused(object sender, FocusEventArgs e)
    {
    }

    private void SoundButton_Clicked(object sender, EventArgs e)
    {
        ListenAudio.StopSound();
    }

    public static DosimetryView Instance
    {
        get
        {
            // The view is created on the first read and that same object is returned on every
            // later read.
            if (recalibrationview == null)
            {
                recalibrationview = new DosimetryView();
            }
            return recalibrationview;
        }
    }
}
