/*
 * Runs the count-rate calibration page: timed measures, a suggested calibration factor, and
 * sending that factor to the sensor. StartMesure builds a Measure numbered after the stored ones
 * and starts it. UpdateTimer overwrites the shown duration with the countdown. EndMeasure restores
 * the starting duration, plays a sound unless StopMesure was called, and stores the measure unless
 * ClearData is running. SuggestCalibrationFactor works from the newest stored measure. Recalibrate
 * sends the factor over USB, waits one second, judges success from the sensor's last response, and
 * re-enables the send button after a two-second message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SolveTia.Datas.MeasuresDatas;
using System.Collections.ObjectModel;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.Trames;
using SolveTia.Resources.Strings;

namespace SolveTia.ViewModels.CalibrationViewModels;

/// <summary>
/// Représente le viewmodel associé à la page de calibration du coup / sec
/// </summary>
public class CountRateViewModel : BaseViewModel
{
    public static CountRateViewModel Instance { get; } = new();
    /// <summary>
    /// Set by StopMesure and cleared by StartMesure, so that EndMeasure stays silent for a measure
    /// the user stopped.
    /// </summary>
    private bool stopMesure;
    /// <summary>
    /// MeasureDuration is overwritten by UpdateTimer during a run, so the value chosen at start is
    /// kept here and put back by EndMeasure.
    /// </summary>
    private int measureDurationOrigine;

    /// <summary>
    /// Lets ClearData call StopMesure only when a measure is actually running.
    /// </summary>
    private bool IsMeasuring;
    /// <summary>
    /// True during ClearData's one-second wait, so an EndMeasure arriving in that window drops its
    /// measure instead of adding it to a list about to be cleared.
    /// </summary>
    private bool IsClearingDatas;

    /// <summary>
    /// The measure in progress; EndMeasure sets it back to null.
    /// </summary>
    private Measure? measure;

    //gestion de la sonnerie

    public bool IsSoundOn;

    /// <summary>
    /// Expected rate, passed to each new Measure and to the factor suggestion.
    /// </summary>
    public double? TheoricalCountRate { get => GetValue<double?>(); set => SetValue(value); }

    // Calcul le facteur suggéré
    public void SuggestCalibrationFactor()
    {
        try
        {
            // Only the last stored measure is used. With an empty list the index is -1, and that
            // exception (or any thrown by the computation) is caught, leaving a neutral factor of
            // 1.
            NewCalibrationFactor = CalibrationMeasureComputer.SuggestCountRateCalibrationFactor(ActualCalibrationFactor, this.TheoricalCountRate, this.ListOfMeasures[this.ListOfMeasures.Count - 1].AverageCountRate);
        }
        catch(Exception ex)
        {
            this.NewCalibrationFactor = 1;
        };
    }

    // Effectue le reset des datas
    public async Task ClearData()
    {
        // Raised before stopping, so that the EndMeasure for the stopped measure also skips adding
        // it.
        this.IsClearingDatas = true;
        //Si une mesure est en cours: l'arrêter
        if (IsMeasuring)
        {
            this.StopMesure();
        }

        //Attendre au cas où une mesure est en cours
        await Task.Delay(1000);
        // Cleared only after the wait, once any pending end-of-measure has had time to run.
        ListOfMeasures.Clear();
        this.IsClearingDatas = false;
    }

    /// <summary>
    /// Defaults: theoretical rate 1, suggested factor 1, 60-second duration, empty list, controls
    /// unlocked, send button enabled.
    /// </summary>
    public CountRateViewModel()
    {
        this.TheoricalCountRate = 1;
        this.NewCalibrationFactor = 1;
        this.MeasureDuration = 60;
        this.ListOfMeasures = new ObservableCollection<Measure>();
        this.IsEnableBlock = true;
        this.ValidationText = " ";
        this.ButtonStartMeasurementTitle = AppRes.start_measurement;
        this.EnableSendButton();
    }
    // Durée d'une mesure affichée sur l'inteface utilisateur
    public int MeasureDuration { get => GetValue<int>(); set => SetValue(value); }

    /// <summary>
    /// False while a measure runs; StopMesure and EndMeasure set it back to true.
    /// </summary>
    public bool IsEnableBlock { get => GetValue<bool>(); set => SetValue(value); }

    public string ButtonStartMeasurementTitle { get => GetValue<string>(); set => SetValue(value); }

    // Liste contenant toutes les mesures effectuées
    public ObservableCollection<Measure> ListOfMeasures
    {
        get => GetValue<ObservableCollection<Measure>>();
        set => SetValue(value);
    }

    public bool IsVisibleLabelErrorNoMeasure 
    {  
        get => GetValue<bool>(); 
        set => SetValue(value); 
    }

    //Bouton faire un bruit
    public double SoundButtonOpacity
    {
        // Half-opaque while the sound is off, fully opaque once EndMeasure turns it on.
        get
        {
            if (!IsSoundOn)
                return 0.5;
            else
                return 1.0;
        }
    }

    public bool IsEnableSoundButton
    {
        get => IsSoundOn;
    }

    public string SoundButtonImageSource
    {
        get
        {
            return IsSoundOn ? "sound_on.png" : "sound_off.png";
        }  
    }

    /// <summary>
    /// The three sound properties are computed from the plain IsSoundOn field, which raises no
    /// notification, so this must follow any change to IsSoundOn for the view to refresh.
    /// </summary>
    public void UpdateSoundButton()
    {
        this.OnPropertyChanged(nameof(SoundButtonOpacity));
        this.OnPropertyChanged(nameof(IsEnableSoundButton));
        this.OnPropertyChanged(nameof(SoundButtonImageSource));
    }

    public void StartMesure()
    {
        this.IsMeasuring = true;
        this.stopMesure = false;
        // Kept so EndMeasure can undo the countdown written into MeasureDuration.
        this.measureDurationOrigine = this.MeasureDuration;

        this.IsEnableBlock = false;
        // The index is Count + 1: with two stored measures, the new one is number 3. The start
        // time is formatted as HH:mm:ss.
        this.measure = new Measure(DateTime.Now.ToString("HH:mm:ss"), this.MeasureDuration, this.TheoricalCountRate, this.ListOfMeasures.Count + 1)
        {
            IsVisibleCheckBox = false,
        };
            this.measure.StartMeasureVallatraCrnCountRateViewCalibration();

    }

    public void StopMesure()
    {
        // Marks the stop first, so EndMeasure knows not to play the end sound.
        stopMesure = true;
        this.IsEnableBlock = true;
        measure.StopMeasure();
        this.IsMeasuring = false;
    }

    public void UpdateTimer(int chrono)
    {
        // Shows the remaining time in place of the chosen duration until EndMeasure restores it.
        MeasureDuration = chrono;
    }

    public void EndMeasure()
    {
        // The sound plays only when the measure ran to its end without StopMesure.
        if (!stopMesure)
        {
            IsSoundOn = true;
            UpdateSoundButton();
            Audio.ListenAudio.PlaySound();
        }
        //Débloquer le bouton «Faire une nouvelle mesure»
        this.IsEnableBlock = true;
        this.MeasureDuration = this.measureDurationOrigine;

        //Ne pas ajouter la mesure si le reset a été demandé
        if (!IsClearingDatas)
        {
                // Skipped while ClearData is in progress.
                this.ListOfMeasures.Add(this.measure);
            }

        ButtonStartMeasurementTitle = AppRes.start_measurement;

        this.measure = null;
        this.IsMeasuring = false;
    }

    public double? ActualCalibrationFactor
    {
        get
        {
            // Reads the factor from the VallatraCrnModel singleton. The setter's stored value is
            // not what the getter returns, so the display changes only through UpdateActualFactor.
            return VallatraCrnModel.Instance.CalibrationFactor;
        }
        set
        {
            SetValue(value);
        }
    }

    public double? NewCalibrationFactor 
    { 
        get => GetValue<double?>();
        set => SetValue(value);    
    }

    //Recalibration
    public bool IsEnableButtonSend 
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public double ButtonSendOpacity 
    { 
        get => GetValue<double>();
        set => SetValue(value);
    }

    public string ValidationText 
    {
        get => GetValue<string>(); 
        set => SetValue(value); 
    }

    /// <summary>
    /// The lowered opacity goes with the disabled state, so the view shows the button as
    /// unavailable.
    /// </summary>
    public void DisableSendButton()
    {
        this.ButtonSendOpacity = 0.5;
        this.IsEnableButtonSend = false;
    }

    public void EnableSendButton()
    {
        this.ButtonSendOpacity = 1;
        this.IsEnableButtonSend = true;
    }

    public Task SetRegistrationMessageAsync()
    {
        ValidationText = AppRes.recalibrer_registration;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Shows the confirmation for two seconds, then re-enables sending and clears the text.
    /// SetErrorMessageAsync follows the same pattern.
    /// </summary>
    public async Task SetValidationMessageAsync()
    {
        ValidationText = AppRes.recalibrer_validation;
        await Task.Delay(2000);
        EnableSendButton();
        ValidationText = "";
    }

    public async Task SetErrorMessageAsync()
    {
        ValidationText = AppRes.recalibrer_error;
        await Task.Delay(2000);
        EnableSendButton();
        ValidationText = "";
    }

    public void UpdateActualFactor()
    {
        OnPropertyChanged(nameof(ActualCalibrationFactor));
    }

    public async Task Recalibrate()
    {
        // Lower bound on the factor sent: 0 or a negative value becomes 0.0001.
        if (NewCalibrationFactor < 0.0001)
            NewCalibrationFactor = 0.0001;

        // Sending stays disabled until the validation or error message has been shown for two
        // seconds.
        DisableSendButton();
        await SetRegistrationMessageAsync();
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeCountRateFactorVallatraCrn(Convert.ToSingle(NewCalibrationFactor)));
        // Gives the sensor one second to answer before its last response is read.
        await Task.Delay(TimeSpan.FromSeconds(1));
        await ResultOfCalibrationFactorSender();
    }

    private async Task<bool> ResultOfCalibrationFactorSender()
    {
        // Success requires a stored last response whose IsOK is true. Any other case, including no
        // response, is reported as an error.
        if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            // After a successful send, command 240 is sent before the confirmation is shown.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
            await SetValidationMessageAsync();
            // Makes the view re-read ActualCalibrationFactor from the model.
            UpdateActualFactor();
            
            return await Task.FromResult(true);
        }
        else
        {
            await SetErrorMessageAsync();
            return await Task.FromResult(false);
        }
    }

    public bool LabelErrorSelectedExport { get => GetValue<bool>(); set => SetValue(value); }

    public async Task ExportMeasureButtonClickedAsync()
    {
        // Collects the measures whose Selected flag is set, in list order. The error label is
        // shown instead of exporting when none is selected.
        ObservableCollection<Measure> listSelected = new ObservableCollection<Measure>();

        for (int i = 0; i <= this.ListOfMeasures.Count() - 1; i++)
        {
            if (this.ListOfMeasures[i].Selected)
            {
                listSelected.Add(this.ListOfMeasures[i]);
            }
        }

        if (listSelected.Any())
        {
            LabelErrorSelectedExport = false;
            await SolveTia.ExportReports.MeasuresVallatraCrnReport.Instance.CreateMeasureExport(listSelected);
        }
        else
        {
            LabelErrorSelectedExport = true;
        }
    }
}
