/*
 * Holds the live readings shown on the calibration screen and the state of its export and send
 * controls, shared through one static instance. Instant count rate, dose rate and temperature are
 * read straight from the connected sensor's model. For older sensors, a stored value is used
 * instead. Each Update or Set call raises change notifications and adds a sample to a 60-second
 * sliding window for that quantity. A one-shot 60-second timer sets readyOneMinute, and window
 * averages with a ± interval are published only once that flag is set and enough samples have been
 * collected. ClearData puts every value back to its placeholder, empties the windows and stops the
 * timer.
 */
using System.Collections.ObjectModel;
using SolveTia.Extensions;
using SolveTia.Utils.Extensions;


namespace SolveTia.ViewModels.CalibrationViewModels;

using Localization = SolveTia.Resources.Strings.AppRes;

/// <summary>
/// View model whose properties are backed by the base class's GetValue/SetValue store. Several
/// getters ignore that store and compute their result from the active sensor's model.
/// </summary>
public class DatasViewModel : BaseViewModel
{
    #region singleton
    /// <summary>
    /// Created lazily by the Instance getter. The public constructor can still make separate
    /// instances, and those instances bypass ConfigTimer.
    /// </summary>
    static DatasViewModel _instance;

    /// <summary>
    /// Sets the placeholder values shown before any reading arrives. readyOneMinute starts false,
    /// so no average is published until the timer has elapsed once.
    /// </summary>
    public DatasViewModel ()
    {
        CountRateInstantValue = "0.00";
        CountRateAverageValue = "-";
        DoseRateInstantValue = "0.00";
        DoseRateAverageValue = "-";
        SensorTemperature = "-";
        TemperatureAverageValue = "-";
        readyOneMinute = false;
        InformatifText = Localization.not_mesure_selected;
    }
    #endregion singleton

    #region callback
    /// <summary>
    /// Per-reading refresh. It goes through Instance, so each call also runs ConfigTimer. A CRN
    /// sensor only refreshes the count rate, because its dose and temperature cards are hidden by
    /// UpdateDatasCardVisibility.
    /// </summary>
    public void UpdateDatas()
    {
        Instance.UpdateCountRate ();
        if (!Utils.Helpers.SensorsChecker.IsVallatraCrn())
        {
            Instance.UpdateDoseRate();
            Instance.UpdateTemperatue();
        }
        OnPropertyChanged("SensorFullName");
    }
    #endregion callback

    #region methods
    /// <summary>
    /// Restores the same placeholders as the constructor and also resets the calculated threshold.
    /// readyOneMinute goes back to false and the timer is stopped, so averages stay hidden until
    /// ConfigTimer starts the timer again through the next Instance access and a further 60 seconds
    /// pass.
    /// </summary>
    public override void ClearData()
    {
        base.ClearData();
        readyOneMinute = false;
        CountRateInstantValue = "0.00";
        CountRateAverageValue = "-";
        DoseRateInstantValue = "0.00";
        DoseRateAverageValue = "-";
        SensorTemperature = "-";
        TemperatureAverageValue = "-";
        CountThresholdCalculatedValue = "0.00";
        CountRateAverageList.Clear();
        DoseRateAverageList.Clear();
        TemperatureAverageList.Clear();

        timer.Stop();
    }

    /// <summary>
    /// Refreshes the sensor image, the temperature reading and its window, and which data cards are
    /// visible. It is meant to run when the active sensor changes.
    /// </summary>
    public void UpdateAll()
    {
        SetSensorFullName();
        UpdateTemperatue();
        UpdateDatasCardVisibility();
    }

    #region datas visibility
    /// <summary>
    /// A CRN sensor swaps the temperature and dose rate cards for the calculated count threshold
    /// card. Every other sensor shows the first two and hides the threshold card.
    /// </summary>
    private void UpdateDatasCardVisibility()
    {
        IsVisibleTemperatureCard = !Utils.Helpers.SensorsChecker.IsVallatraCrn();
        IsVisibleDoseRateCard = !Utils.Helpers.SensorsChecker.IsVallatraCrn();
        IsVisibleCountThresholdCalculatedCard = Utils.Helpers.SensorsChecker.IsVallatraCrn();
    }
    #endregion datas visibility

    #region sensor name
    /// <summary>
    /// Only new sensors get an image here, chosen by checking sensor types in order, with the first
    /// match winning. For older sensors the image is left unchanged, and SetSensorImageSource
    /// supplies it instead.
    /// </summary>
    public void SetSensorFullName()
    {
        OnPropertyChanged("SensorFullName");
        if (Utils.Helpers.SensorsChecker.IsNewSensors())
        {
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                SensorImageSource = "riumop.png";
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                SensorImageSource = "riumbox.png";
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                SensorImageSource = "vallatra_crn.png";
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                SensorImageSource = "radnextgen.png";
            }
        }
    }

    /// <summary>
    /// Copies the image name from the global old-sensor object.
    /// </summary>
    public void SetSensorImageSource()
    {
        SensorImageSource = GlobalSession.Instance.GlobalOldSensor.SensorImage;
    }
    #endregion sensor name

    #endregion methods

    #region properties

    #region singleton
    /// <summary>
    /// Creates the instance on first access. Every access, including the internal calls in
    /// UpdateDatas, then runs ConfigTimer, which creates the timer if needed and calls Start on it.
    /// </summary>
    public static DatasViewModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DatasViewModel();
            }
            _instance.ConfigTimer();
            return _instance;
        }
    }
    #endregion singleton

    #region instant value

    #region count rate
    /// <summary>
    /// For the four new sensor types the getter reads the model's CPS, rounds it to two decimals
    /// (for example 12.3456 gives 12.35) and formats it with SetCountRateUnity. Any other sensor
    /// returns the stored value written by SetCountRate.
    /// </summary>
    public string CountRateInstantValue
    {
        get
        {
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                return Math.Round(Convert.ToDouble(Sensors.VallatraOp.VallatraOpModel.Instance.CPS), 2).SetCountRateUnity();
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                return Math.Round(Convert.ToDouble(Sensors.VallatraBox.VallatraBoxModel.Instance.Cps), 2).SetCountRateUnity();
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                return Math.Round(Convert.ToDouble(Sensors.VallatraCRN.VallatraCrnModel.Instance.Cps), 2).SetCountRateUnity();
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                return Math.Round(Convert.ToDouble(Sensors.RadNextGen.RadNextGenModel.Instance.Cps), 2).SetCountRateUnity();
            }
            return GetValue<String>();
        }
        set => SetValue(value);
    }

    /// <summary>
    /// Path for old sensors: stores the formatted count rate from the global old sensor, then adds
    /// a sample to the averaging window. For new sensors the stored value is never read back by the
    /// getter.
    /// </summary>
    public void SetCountRate()
    {
        CountRateInstantValue = Math.Round(GlobalSession.Instance.GlobalOldSensor.CountRate, 2).SetCountRateUnity();
        CalculAverageCountRate();
    }

    /// <summary>
    /// Path for new sensors: only notifies the UI, because the getter recomputes the value. It then
    /// adds a sample to the averaging window.
    /// </summary>
    public void UpdateCountRate()
    {
        OnPropertyChanged("CountRateInstantValue");
        CalculAverageCountRate();
    }
    #endregion count rate

    #region dose rate
    /// <summary>
    /// VallatraOp adds the " Hp (10)" suffix to the localized title. All other sensors use the
    /// plain title.
    /// </summary>
    public string DoseRateTitleValue
    {
        get
        {
            if (!Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                return Localization.debit_de_dose_name;
            }
            return Localization.debit_de_dose_name + " Hp (10)";
        }
    }

    /// <summary>
    /// The getter also forces the OVL flag off and the unit flag on for VallatraOp, VallatraBox and
    /// RadNextGen before returning their rounded, formatted dose rate. CRN and old sensors fall
    /// through to the stored value.
    /// </summary>
    public string DoseRateInstantValue 
    {
        get
        {
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                DoseRateOvlIsVisible = false;
                DoseRateUnityDatasIsVisible = true;
                return Math.Round(Convert.ToDouble(Sensors.VallatraOp.VallatraOpModel.Instance.Ded_HP_10), 2).SetDoseRateUnity();
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                DoseRateOvlIsVisible = false;
                DoseRateUnityDatasIsVisible = true;
                return Math.Round(Convert.ToDouble(Sensors.VallatraBox.VallatraBoxModel.Instance.DoseRate), 2).SetDoseRateUnity();
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                DoseRateOvlIsVisible = false;
                DoseRateUnityDatasIsVisible = true;
                return Math.Round(Convert.ToDouble(Sensors.RadNextGen.RadNextGenModel.Instance.DoseRate), 2).SetDoseRateUnity();
            }

            return GetValue<String>();

        }
        set => SetValue(value);
    }
    public string DoseRateUnity
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public bool DoseRateOvlIsVisible
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    public bool DoseRateUnityDatasIsVisible
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// Old-sensor counterpart of UpdateDoseRate. It starts the averaging timer, stores the
    /// formatted dose rate from the global old sensor, then adds a sample to the dose window.
    /// </summary>
    public void SetDoseRate()
    {
        timer.Start();
        DoseRateInstantValue = GlobalSession.Instance.GlobalOldSensor.DoseRate.Value.SetDoseRateUnity();
        CalculAverageDoseRate();
    }

    /// <summary>
    /// Starts the timer, lets the getter recompute the instant dose rate through the notification,
    /// then samples the window.
    /// </summary>
    public void UpdateDoseRate()
    {
        timer.Start();
        OnPropertyChanged("DoseRateInstantValue");
        CalculAverageDoseRate();
    }
    #endregion dose rate

    #region temperature
    /// <summary>
    /// New sensors get the "sensor temperature" label, and older sensors get the plain temperature
    /// label.
    /// </summary>
    public string TemperatureTitle
    {
        get
        {
            if (Utils.Helpers.SensorsChecker.IsNewSensors())
            {
                return Localization.temperature_sensor;
            }
            return Localization.temperature;
        }
    }

    /// <summary>
    /// Only VallatraOp, the stick and RadNextGen produce a reading. Any other sensor shows "-".
    /// Values outside ±100 are replaced by bounded text, so 120.5 shows as "&gt; 100,00 °C". The
    /// setter writes the store, but the getter never reads it.
    /// </summary>
    public string SensorTemperature
    {
        get
        {
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                if (Sensors.VallatraOp.VallatraOpModel.Instance.SipmTemperature > 100)
                {
                    return "> 100,00 °C";
                }
                else if (Sensors.VallatraOp.VallatraOpModel.Instance.SipmTemperature < -100)
                {
                    return "< -100,00 °C";
                }
                return Sensors.VallatraOp.VallatraOpModel.Instance.SipmTemperature.FormatToString() + " °C";
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraStick())
            {
                if (GlobalSession.Instance.GlobalOldSensor.Temperature > 100)
                {
                    return "> 100,00 °C";
                }
                else if (GlobalSession.Instance.GlobalOldSensor.Temperature < -100)
                {
                    return "< -100,00 °C";
                }
                return GlobalSession.Instance.GlobalOldSensor.Temperature.FormatToString() + " °C";
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                if (Sensors.RadNextGen.RadNextGenModel.Instance.Temperature > 100)
                {
                    return "> 100,00 °C";
                }
                else if (Sensors.RadNextGen.RadNextGenModel.Instance.Temperature < -100)
                {
                    return "< -100,00 °C";
                }
                return Sensors.RadNextGen.RadNextGenModel.Instance.Temperature.FormatToString() + " °C";
            }
            return "-";  
        }
        set => SetValue(value);
    }

    /// <summary>
    /// Notifies the UI to re-read the computed temperature, then samples the temperature window.
    /// </summary>
    public void UpdateTemperatue()
    {
        OnPropertyChanged("SensorTemperature");
        CalculAverageTemperature();

    }
    #endregion temperature

    #region count threshold
    public bool IsVisibleCountThresholdCalculatedCard
    {
        get => GetValue<Boolean>();
        set => SetValue(value);
    }

    /// <summary>
    /// Stored formatted text, written by UpdateCountThresholdCalculatedValue and reset to "0.00" by
    /// ClearData.
    /// </summary>
    public String CountThresholdCalculatedValue
    {
        get => GetValue<String>();
        set => SetValue(value);
    }
    /// <summary>
    /// Reads the CRN model's calculated alert threshold, rounds it to two decimals and formats it
    /// as a count rate.
    /// </summary>
    public void UpdateCountThresholdCalculatedValue()
    {
        CountThresholdCalculatedValue = Math.Round((double)Sensors.VallatraCRN.VallatraCrnModel.Instance.AlertThresholdCalculated, 2).SetCountRateUnity();
    }
    #endregion count threshold


    #endregion instant value

    #region calibration properties
    /// <summary>
    /// Plain field with no change notification. After changing it, call SetExportButtonsVisibility
    /// so the export buttons' enabled state and opacity are refreshed.
    /// </summary>
    public bool AreMeasureUndefined = true;
    /// <summary>
    /// The calibration edit area is shown only for sensors that are not new.
    /// </summary>
    public bool IsVisibleCalibrationEditionArea => !Utils.Helpers.SensorsChecker.IsNewSensors();
    public bool LabelErrorSelectedCalibration
    {
        get => GetValue<Boolean>();
        set => SetValue(value);
    }

    /// <summary>
    /// Export runs only if at least one measure is selected. Otherwise the error label is shown and
    /// nothing else happens. The export task's boolean result decides whether the last calibration
    /// date is written back to the device.
    /// </summary>
    public async Task ExportCalibration_ClickedAsync(bool IsPDF)
    {

        if (ListOfMeasures.Any(w => w.Selected))
        {
            LabelErrorSelectedCalibration = false;
            var WasAttemptExport = Services.ExportCalibrationReportService.CreateCalibrationReportExcelAndPdf(IsPDF);
            await UpdateLastCalibration(await WasAttemptExport);
        }
        else
        {
            LabelErrorSelectedCalibration = true;
        }
    }

    /// <summary>
    /// Writes the calibration date only when the export reported success. The old box sends its
    /// settings block with LastCalibration set to a new timestamp. The stick sends the ASCII text
    /// "CAL_DATE:" followed by the timestamp. Other sensors get nothing.
    /// </summary>
    public async Task UpdateLastCalibration(bool response)
    {
        if (response && GlobalSession.Instance.GlobalOldSensor.Equals(Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance))
        {
            Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.boxSettingsToSend.LastCalibration = new Utils.Timestamp().Time;
            await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSend(), false, false);
        }

        if (response && GlobalSession.Instance.GlobalOldSensor.Equals(Sensors.Stick.StickModel.Instance))
        {
            var dataToSend = System.Text.Encoding.ASCII.GetBytes("CAL_DATE:" + new Utils.Timestamp().Time.ToString());
            await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(dataToSend, false, false);
        }
    }

    public string Comments
    {
        get => GetValue<String>();
        set => SetValue(value);
    }

    #endregion calibration properties

    #region specific new vallatra calibration
    public bool IsVisibleLabelErrorNoMeasureCalibration
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    public string InformatifText
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public ObservableCollection<Datas.MeasuresDatas.Measure> ListOfMeasures
    {
        get => GetValue<ObservableCollection<Datas.MeasuresDatas.Measure>>();
        set => SetValue(value);
    }
    public bool IsVisibleSelectAll
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    /// <summary>
    /// The select-all control appears only when the list holds two or more measures. With zero or
    /// one measure it is hidden.
    /// </summary>
    public void SetSelectAll()
    {
        if (ListOfMeasures.Count > 1)
        {
            IsVisibleSelectAll = true;
        }
        else
        {
            IsVisibleSelectAll = false;
        }
    }

    public bool AreEnableExportButtons => !AreMeasureUndefined;
    /// <summary>
    /// Dims the export buttons to half opacity while AreMeasureUndefined is true, giving 0.5, and
    /// gives 1 otherwise.
    /// </summary>
    public double OpacityExportButtons
    {
        get
        {
            if (AreMeasureUndefined)
            {  
                return 0.5;
            }
            return 1;
        }
    }
    /// <summary>
    /// Both export-button properties are computed from a plain field, so this raises their
    /// notifications by hand.
    /// </summary>
    public void SetExportButtonsVisibility()
    {
        OnPropertyChanged("OpacityExportButtons");
        OnPropertyChanged("AreEnableExportButtons");
    }

    #region OPcalibration

    /// <summary>
    /// Shown only for VallatraOp, and only when the app settings mark the licence as internal.
    /// </summary>
    public bool IsVisibleAsservissementTableButton => Utils.Helpers.SensorsChecker.IsVallatraOp() && Appli.AppSettings.Select().IsInternalLicense;

    public void UpdateVisibilityAsservissementTableButton()
    {
        OnPropertyChanged("IsVisibleAsservissementTableButton");
    }
    #endregion OPcalibration

    #region send button
    /// <summary>
    /// Half opacity while isEnableButtonSend is false, full opacity otherwise.
    /// </summary>
    public double OpacitySendButton
    {
        get
        {
            if (isEnableButtonSend == false)
            {
                return 0.5; 
            }
            return 1;
        }
    }
    public bool IsEnableSendButton => isEnableButtonSend;
    /// <summary>
    /// Plain field with no notification. Call UpdateSendButtonVisibility after changing it.
    /// </summary>
    public bool isEnableButtonSend = false;

    public void UpdateSendButtonVisibility()
    {
        OnPropertyChanged("OpacitySendButton");
        OnPropertyChanged("IsEnableSendButton");
    }

    public string ErrorMessage
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public string SelectedFileName
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    #endregion send button
    #endregion specific new vallatra calibration

    #endregion properties
    #region averages

    #region variables
    /// <summary>
    /// Becomes true when the timer elapses 60 seconds after being started. Only ClearData and the
    /// constructor set it back to false. While it is false, the Calcul methods keep collecting
    /// samples but publish nothing.
    /// </summary>
    private bool readyOneMinute;
    /// <summary>
    /// One-shot timer created by ConfigTimer. Elapsed sets readyOneMinute.
    /// </summary>
    System.Timers.Timer timer;
    #endregion variables

    #region method

    #region on time
    /// <summary>
    /// Reset every minute to calculate a good average
    /// </summary>
    private void ConfigTimer()
    {
        try
        {
            // The timer is built once, with a 60000 ms interval and AutoReset off, so each Start
            // produces at most one Elapsed event. Any exception is swallowed and the method simply
            // returns.
            if (timer == null)
            {
                timer = new();
                timer.Interval = 60000;
                timer.AutoReset = false;
                timer.Elapsed += OnTimeEvent;
            }
            timer.Start();
        }
        catch (Exception)
        {
            return;
        }
    }

    /// <summary>
    /// Without a SynchronizingObject, System.Timers.Timer raises Elapsed on a thread-pool thread,
    /// not on the UI thread.
    /// </summary>
    private void OnTimeEvent(Object sender, System.Timers.ElapsedEventArgs e)
    {
        try
        {
            readyOneMinute = true;
            timer.Stop();
        }
        catch (Exception)
        {
            return;
        }
    }
    #endregion on time

    #region count rate
    private readonly Object syncCountRateList = new();
    /// <summary>
    /// Samples tagged with their capture time. Access is guarded by syncCountRateList, because the
    /// Calcul method can be called from different update paths.
    /// </summary>
    private readonly List<(DateTime, Double)> CountRateAverageList = new List<(DateTime, Double)>();
    /// <summary>
    /// First drops samples older than 60 seconds, then appends the active sensor's current count
    /// rate, using the old-sensor value as the fallback. The window therefore spans the last minute
    /// however fast samples arrive; at one sample per second it holds about 60.
    /// </summary>
    public void CalculAverageCountRate()
    {
        lock (syncCountRateList)
        {
            CountRateAverageList.RemoveAll( s => (DateTime.Now - s.Item1).TotalSeconds > 60);
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {
                CountRateAverageList.Add((DateTime.Now, Sensors.VallatraOp.VallatraOpModel.Instance.CPS));
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                CountRateAverageList.Add((DateTime.Now, Sensors.VallatraBox.VallatraBoxModel.Instance.Cps));
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraCrn())
            {
                CountRateAverageList.Add((DateTime.Now, Sensors.VallatraCRN.VallatraCrnModel.Instance.Cps));
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                CountRateAverageList.Add((DateTime.Now, Sensors.RadNextGen.RadNextGenModel.Instance.Cps));
            }
            else
            {
                CountRateAverageList.Add((DateTime.Now, GlobalSession.Instance.GlobalOldSensor.CountRate));
            }
            // Publishes only after the first minute and once the window holds at least 59 samples.
            // Before that, the previous text, "-" at first, stays on screen.
            if (readyOneMinute && CountRateAverageList.Count >= 59)
            {
                // GetCountRateUnity scales the mean and picks a unit. The interval from
                // CalculInterval is converted into that same unit before being joined with " ± ",
                // and the unit string is appended at the end.
                CountRateAverageValue = CountRateAverageList.Average(a => a.Item2).GetCountRateUnity().Item1.FormatToString();
                var interval = Datas.MeasuresDatas.CalibrationMeasureComputer.CalculInterval(CountRateAverageList.Select(a => a.Item2).ToList());
                var unity = CountRateAverageList.Average(a => a.Item2).GetCountRateUnity().Item2;
                CountRateAverageValue = CountRateAverageValue + " ± " + interval.ConvertIntervalCountRateSwitchAverageUnity(unity).FormatToString();
                CountRateAverageValue += unity;
            }
        }
    }
    #endregion count rate

    #region dose rate
    private readonly Object syncDoseRateList = new();
    /// <summary>
    /// Dose samples guarded by syncDoseRateList, with the same pruning rule as the count-rate
    /// window.
    /// </summary>
    private readonly List<(DateTime, Double)> DoseRateAverageList = new List<(DateTime, Double)>();
    /// <summary>
    /// Same sliding-window scheme as the count rate. A sensor that is not VallatraOp, VallatraBox
    /// or RadNextGen, CRN included, takes the else branch and samples the global old sensor's
    /// DoseRate.Value.
    /// </summary>
    public void CalculAverageDoseRate()
    {
        lock (syncDoseRateList)
        {
            DoseRateAverageList.RemoveAll( s => (DateTime.Now - s.Item1).TotalSeconds > 60);
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {              
                DoseRateAverageList.Add((DateTime.Now, Sensors.VallatraOp.VallatraOpModel.Instance.Ded_HP_10));     
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {               
                DoseRateAverageList.Add((DateTime.Now, Sensors.VallatraBox.VallatraBoxModel.Instance.DoseRate));
            }
            else if (Utils.Helpers.SensorsChecker.IsRadNextGen())
            {
                DoseRateAverageList.Add((DateTime.Now, Sensors.RadNextGen.RadNextGenModel.Instance.DoseRate));
            }
            else
            {
                DoseRateAverageList.Add((DateTime.Now, GlobalSession.Instance.GlobalOldSensor.DoseRate.Value));
            }
            // The dose average needs 58 samples, one fewer than the count-rate threshold. It is
            // then formatted as mean ± interval, both in the unit GetDoseRateUnity picked for the
            // mean.
            if (readyOneMinute && DoseRateAverageList.Count >= 58)
            {
                DoseRateAverageValue = DoseRateAverageList.Average(a => a.Item2).GetDoseRateUnity().Item1.FormatToString();
                var interval = Datas.MeasuresDatas.CalibrationMeasureComputer.CalculInterval(DoseRateAverageList.Select(a => a.Item2).ToList());
                var unity = DoseRateAverageList.Average(a => a.Item2).GetDoseRateUnity().Item2;
                DoseRateAverageValue = DoseRateAverageValue + " ± " + interval.ConvertIntervalDoseRateSwitchAverageUnity(unity).FormatToString();
                DoseRateAverageValue += unity;
            }
        }
    }
    public bool IsVisibleDoseRateCard
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    #endregion dose rate

    #region temperature

    private readonly Object syncTemperatureList = new();
    /// <summary>
    /// Temperature samples stored as float, guarded by syncTemperatureList.
    /// </summary>
    private readonly List<(DateTime, float)> TemperatureAverageList = new List<(DateTime, float)>();
    /// <summary>
    /// The old box is handled first, outside the lock: it clears its window and shows "-". Sensors
    /// matched by no branch (CRN, RadNextGen) add nothing, so their window only shrinks through
    /// pruning.
    /// </summary>
    public void CalculAverageTemperature()
    {
        if (Utils.Helpers.SensorsChecker.IsVallatraBoxOld())
        {
            TemperatureAverageValue = "-";
            TemperatureAverageList.Clear();
            return;
        }

        lock (syncTemperatureList)
        {
            TemperatureAverageList.RemoveAll(s => (DateTime.Now - s.Item1).TotalSeconds > 60);
            if (Utils.Helpers.SensorsChecker.IsVallatraOp())
            {                       
                TemperatureAverageList.Add((DateTime.Now, Sensors.VallatraOp.VallatraOpModel.Instance.SipmTemperature));
            }
            else if (Utils.Helpers.SensorsChecker.IsVallatraBox())
            {
                TemperatureAverageList.Add((DateTime.Now, Sensors.VallatraBox.VallatraBoxModel.Instance.Temperature));
            }
            else if (Utils.Helpers.SensorsChecker.IsOldSensors())
            {
                TemperatureAverageList.Add((DateTime.Now, GlobalSession.Instance.GlobalOldSensor.Temperature));
            }

            // Publishes after the first minute once 58 samples are held. The mean is bounded the
            // same way as the instant value, so a mean of -104 gives "< -100.00 °C". A return
            // inside lock still releases the lock.
            if (readyOneMinute && TemperatureAverageList.Count >= 58)
            {
                var tempValue = TemperatureAverageList.Average(a => a.Item2);
                if (tempValue > 100f)
                {
                    TemperatureAverageValue = "> 100.00 °C";
                    return;
                }
                else if (tempValue < -100f)
                {
                    TemperatureAverageValue = "< -100.00 °C";
                    return;
                }
                TemperatureAverageValue = tempValue.FormatToString() + " °C";
            }
        }
    }

    public bool IsVisibleTemperatureCard
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    #endregion temperature

    #endregion method
    #endregion averages
    #region data from output
    /// <summary>
    /// Filled only by CalculAverageCountRate. It shows "-" until the first average is ready and
    /// again after ClearData.
    /// </summary>
    public string CountRateAverageValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    /// <summary>
    /// Filled only by CalculAverageDoseRate, with "-" as its placeholder.
    /// </summary>
    public string DoseRateAverageValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    /// <summary>
    /// Filled by CalculAverageTemperature, and forced to "-" while an old box is connected.
    /// </summary>
    public string TemperatureAverageValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    #endregion data from output
}
