/*
 * Runs one timed measurement with a one-second UI timer, samples count rate and dose rate from
 * whichever sensor is active, and turns the samples into averages, intervals, error and cumulative
 * dose for display. Each Start method starts the timer. It decrements the shared countdown, tells
 * a view model the remaining seconds and calls a matching Collect method, until the countdown
 * reaches zero. The next tick then calls the matching Calculate method, signals the view model's
 * EndMeasure, clears the sample lists and counters, and stops the timer. StopMeasure shortens that
 * countdown, and the read-only properties format the results and the compliance state for binding.
 */
using SolveTia.Extensions;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Stick;
using SolveTia.Utils.Extensions;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Datas.MeasuresDatas;

/// <summary>
/// One measurement's inputs, running samples and computed results, plus display strings and colours
/// derived from CurrentState.
/// </summary>
public class Measure
{
    public Guid Id { get; }

    public int Sequence { get; }

    public bool IsVisibleCheckBox { get; set; }

    public string? Date { get; set; }

    public string StartTime { get; set; }

    public double AverageCountRate { get; set; }

    public double ConfidenceIntervalAverageCountRate { get; set; }

    public string AverageCountRateTxt { get; set; }

    public double? TheoricalCountRate { get; set; }

    public double AverageDoseRate { get; set; }

    public double ConfidenceIntervalAverageDoseRate { get; set; }

    public string AverageDoseRateTxt { get; set; }

    public double? TheoricalDoseRate { get; set; }

    /// <summary>
    /// Appends 20% of the theoretical dose rate, rounded to 4 decimals, to the resource text; for
    /// example 0.5 gives 0.1 and " µSv/h)". Calling .Value requires TheoricalDoseRate to be
    /// non-null.
    /// </summary>
    public string ToleranceDoseRate
    {
        get
        {
            var text = AppRes.percent_error_twenty;
            var num = 20 * TheoricalDoseRate / 100;
            num = Math.Round(num.Value, 4);
            return text + num + " µSv/h)";
        }
    }

    /// <summary>
    /// Same 20% figure for the count rate, without rounding. A null TheoricalCountRate makes num
    /// null, which concatenates as an empty string.
    /// </summary>
    public string ToleranceCountRate
    {
        get
        {
            var text = AppRes.percent_error_twenty;
            var num = 20 * TheoricalCountRate / 100;
            return text + num + " cps)";
        }
    }

    public double Error { get; set; }

    public int Duration { get; set; }

    public double CumulativeDose { get; set; }

    public double IntervalCumulativeDose { get; set; }

    public string Source { get; set; }

    public bool Selected { get; set; }

    /// <summary>
    /// Starts as UNDEFINED in the constructor and drives CompliantText and the three button
    /// colours; it is set elsewhere, not by any calculation here.
    /// </summary>
    public MEASURE_STATE CurrentState { get; set; }

    public string CompliantText
    {
        get
        {
            switch (CurrentState)
            {
                case MEASURE_STATE.COMPLIANT:
                    return AppRes.conforme;
                case MEASURE_STATE.NOT_COMPLIANT:
                    return AppRes.non_conforme;
                default:
                    return AppRes.not_define;
            }
        }
    }

    /// <summary>
    /// COMPLIANT, NOT_COMPLIANT and every other state each map to their own colour; the text and
    /// border properties below follow the same three-way split.
    /// </summary>
    public Color BackgroundColorButton
    {
        get
        {
            return CurrentState switch
            {
                MEASURE_STATE.COMPLIANT => Color.FromHex("#B1E6E8"),
                MEASURE_STATE.NOT_COMPLIANT => Color.FromHex("#707070"),
                _ => Colors.White,
            };
        }
    }

    public Color TextColorButton
    {
        get
        {
            return CurrentState switch
            {
                MEASURE_STATE.COMPLIANT => Color.FromHex("#13B7BB"),
                MEASURE_STATE.NOT_COMPLIANT => Colors.White,
                _ => Color.FromHex("#9E9E9E"),
            };
        }
    }

    public Color BorderColorButton
    {
        get
        {
            return CurrentState switch
            {
                MEASURE_STATE.COMPLIANT => Color.FromHex("#13B7BB"),
                MEASURE_STATE.NOT_COMPLIANT => Color.FromHex("#E0E0E0"),
                _ => Color.FromHex("#9E9E9E"),
            };
        }
    }

    /// <summary>
    /// Per-second samples for the current run; both lists are cleared at the end of every Start
    /// method's timer.
    /// </summary>
    private readonly List<double> _countRateCollectMeasure = new();

    private readonly List<double> _doseRateCollectMeasure = new();

    /// <summary>
    /// Seconds still to run; it starts at the duration, each tick counts it down, and reaching zero
    /// triggers the calculation branch.
    /// </summary>
    private int _timer;

    /// <summary>
    /// Only advanced by the old-sensor collector; it is the divisor for the old-sensor dose-rate
    /// average and otherwise only reset.
    /// </summary>
    private double _numberTrameReceivedMeasure;

    /// <summary>
    /// Counts ticks that called a Collect method, used as the divisor for averages even on ticks
    /// where no sample was added.
    /// </summary>
    private double _durationCollectMeasure;

    public Measure(string datetime, int duration, double? theoricaldoserate, int sequence)
    {
        Id = Guid.NewGuid();
        Sequence = sequence;
        StartTime = datetime;
        Duration = duration;
        _timer = duration;
        // Both theoretical values start from the same constructor argument.
        TheoricalCountRate = theoricaldoserate;
        TheoricalDoseRate = theoricaldoserate;
        CurrentState = MEASURE_STATE.UNDEFINED;
    }

    /// <summary>
    /// A ticking timer with a countdown of N collects N samples, and one extra tick computes the
    /// results, so results appear about N+1 seconds after the start.
    /// </summary>
    public void StartMeasureOldSensors()
    {
        Date = DateTime.Today.ToShortDateString();
        // When the session's old sensor is the stick, its scan is stopped and restarted so
        // readings flow during the measurement.
        if (GlobalSession.Instance.GlobalOldSensor.Equals(StickModel.Instance))
        {
            StickModel.Instance.UsbStick.StopScanStick();
            StickModel.Instance.UsbStick.ScanStick();
        }

        // Returning true keeps the timer ticking and returning false stops it. The same
        // countdown-then-finish shape is repeated by every Start method.
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                DosimetryViewModel.Instance.UpdateTimer(_timer);
                CollectDatasForAverageOldSensors();
                return true;
            }

            // If the countdown was already zero, this runs on the first tick with empty lists,
            // where the sums and counts are 0 and the direct averages become NaN. _timer is not
            // reset here, so starting the same instance again goes straight to this branch.
            CalculateDatasOldSensors();
            DosimetryViewModel.Instance.EndMeasure();
            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }

    /// <summary>
    /// Samples the latest entry of SensorDatasList each second, so the same reading is taken again
    /// if no new one arrived. It needs at least one entry and non-null values, otherwise [^1] or
    /// .Value throws.
    /// </summary>
    private void CollectDatasForAverageOldSensors()
    {
        _numberTrameReceivedMeasure++;
        _durationCollectMeasure++;
        _countRateCollectMeasure.Add(SensorDatasList.Instance.CountRateList[^1].Value);
        var value = SensorDatasList.Instance.DoseRateList[^1].Value;
        // The factor is 1/3600, which CalculateDatasOldSensors undoes by dividing by the tick
        // count over 3600.
        _doseRateCollectMeasure.Add(value * 0.0002777777777777778);
    }

    private void CalculateDatasOldSensors()
    {
        // Plain mean of the collected count rates, rounded to 2 decimals; for example 10 and 14
        // over 2 ticks give 12.
        AverageCountRate = Math.Round(_countRateCollectMeasure.Sum() / _durationCollectMeasure, 2);
        ConfidenceIntervalAverageCountRate =
            CalibrationMeasureComputer.CalculInterval(_countRateCollectMeasure);

        // Item1 of GetCountRateUnity is formatted as the number and Item2 is used as the unit
        // suffix; the interval is converted to that same unit so the value and the "±" part agree.
        AverageCountRateTxt = AverageCountRate.GetCountRateUnity().Item1.FormatToString() + " ± " +
                              ConfidenceIntervalAverageCountRate.ConvertIntervalCountRateSwitchAverageUnity(AverageCountRate.GetCountRateUnity().Item2).FormatToString() + AverageCountRate.GetCountRateUnity().Item2;

        // The 1/3600 factor cancels against this divisor, so the result is the mean dose rate; for
        // example readings 3600 and 7200 are stored as 1 and 2, and 3 / (2/3600) gives 5400.
        AverageDoseRate = Math.Round(_doseRateCollectMeasure.Sum() / (_numberTrameReceivedMeasure / 3600.0), 2);

        ConfidenceIntervalAverageDoseRate = CalibrationMeasureComputer.CalculInterval(_doseRateCollectMeasure);
        // The interval is computed from the scaled samples and multiplied by 3600, the inverse of
        // the factor applied at collection.
        ConfidenceIntervalAverageDoseRate = ConfidenceIntervalAverageDoseRate * 3600.0;

        AverageDoseRateTxt = AverageDoseRate.GetDoseRateUnity().Item1.FormatToString() + " ± " +
                             ConfidenceIntervalAverageDoseRate.ConvertIntervalDoseRateSwitchAverageUnity(AverageDoseRate.GetDoseRateUnity().Item2).FormatToString() +
                             AverageDoseRate.GetDoseRateUnity().Item2;

        // Absolute relative error in whole percent; theoretical 10 and measured 9 give 10. It
        // needs a non-null TheoricalDoseRate for .Value.
        Error = Math.Round(Math.Abs(((TheoricalDoseRate - AverageDoseRate) / TheoricalDoseRate).Value) * 100.0, 0);
        // Rate times Duration seconds over 3600, rounded to 4 decimals; for example 1.8 over 60 s
        // gives 0.03. The interval line below applies the same formula to the interval.
        CumulativeDose = Math.Round(Math.Round(AverageDoseRate, 2) * Duration / 3600.0, 4);
        IntervalCumulativeDose = Math.Round(Math.Round(ConfidenceIntervalAverageDoseRate, 2) * Duration / 3600.0, 4);
    }

    /// <summary>
    /// Shrinks Duration to the seconds actually elapsed and zeroes the countdown, so the next tick
    /// runs the calculation; for example 60 with 45 left becomes 15. CumulativeDose then uses the
    /// shortened Duration.
    /// </summary>
    public void StopMeasure()
    {
        Duration -= _timer;
        _timer = 0;
    }

    /// <summary>
    /// The duration counter advances even when no sensor check matches and no sample is added. Each
    /// matching check adds its own sample, so more than one match would add several samples in one
    /// tick.
    /// </summary>
    private void CollectDatas()
    {
        _durationCollectMeasure++;
        if (SensorsChecker.IsVallatraOp())
        {
            _countRateCollectMeasure.Add(VallatraOpModel.Instance.CPS);
            _doseRateCollectMeasure.Add(VallatraOpModel.Instance.Ded_HP_10);
        }

        if (SensorsChecker.IsVallatraBox())
        {
            _countRateCollectMeasure.Add(VallatraBoxModel.Instance.Cps);
            _doseRateCollectMeasure.Add(VallatraBoxModel.Instance.DoseRate);
        }

        if (SensorsChecker.IsRadNextGen())
        {
            _countRateCollectMeasure.Add(RadNextGenModel.Instance.Cps);
            _doseRateCollectMeasure.Add(RadNextGenModel.Instance.DoseRate);
        }
    }

    /// <summary>
    /// Dosimetry variant that reports to DosimetryViewModel and uses the generic sensor collector
    /// and CalculateDosimetryMeasure.
    /// </summary>
    public void StartMeasure()
    {
        Date = DateTime.Today.ToShortDateString();
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                DosimetryViewModel.Instance.UpdateTimer(_timer);
                CollectDatas();
                return true;
            }

            CalculateDosimetryMeasure();
            DosimetryViewModel.Instance.EndMeasure();
            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }

    /// <summary>
    /// Same countdown as StartMeasure, but the timer updates and the EndMeasure call go to the
    /// conformity view model matching the active sensor type.
    /// </summary>
    public void StartMeasureConformity()
    {
        Date = DateTime.Today.ToShortDateString();
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                if (SensorsChecker.IsVallatraOp())
                {
                    SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels
                        .DosimetryConformityVallatraOpViewModel.Instance.UpdateTimer(_timer);
                }

                if (SensorsChecker.IsVallatraBox())
                {
                    SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels
                        .DosimetryConformityVallatraBoxViewModel.Instance.UpdateTimer(_timer);
                }

                if (SensorsChecker.IsRadNextGen())
                {
                    SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels
                        .DosimetryConformityRadNextGenViewModel.Instance.UpdateTimer(_timer);
                }

                CollectDatas();
                return true;
            }

            CalculateDosimetryMeasure();
            if (SensorsChecker.IsVallatraOp())
            {
                SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.DosimetryConformityVallatraOpViewModel
                    .Instance.EndMeasure();
            }

            if (SensorsChecker.IsVallatraBox())
            {
                SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels
                    .DosimetryConformityVallatraBoxViewModel.Instance.EndMeasure();
            }

            if (SensorsChecker.IsRadNextGen())
            {
                SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels
                    .DosimetryConformityRadNextGenViewModel.Instance.EndMeasure();
            }

            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }

    /// <summary>
    /// Averages, interval, error and cumulative doses are delegated to CalibrationMeasureComputer.
    /// Duration drives the cumulative doses, so a StopMeasure before the end reduces them.
    /// </summary>
    private void CalculateDosimetryMeasure()
    {
        AverageCountRate =
            CalibrationMeasureComputer.CalculAverageOfCountRate(_countRateCollectMeasure.Sum(), _durationCollectMeasure);
        ConfidenceIntervalAverageCountRate =
            CalibrationMeasureComputer.CalculInterval(_countRateCollectMeasure);

        AverageCountRateTxt = AverageCountRate.GetCountRateUnity().Item1.FormatToString() + " ± " +
                              ConfidenceIntervalAverageCountRate.ConvertIntervalCountRateSwitchAverageUnity(AverageCountRate.GetCountRateUnity().Item2).FormatToString() + AverageCountRate.GetCountRateUnity().Item2;

        AverageDoseRate =
            CalibrationMeasureComputer.CalculAverageOfDoseRate(_doseRateCollectMeasure.Sum(), _durationCollectMeasure);
        ConfidenceIntervalAverageDoseRate = CalibrationMeasureComputer.CalculInterval(_doseRateCollectMeasure);

        AverageDoseRateTxt = AverageDoseRate.GetDoseRateUnity().Item1.FormatToString() + " ± " +
                             ConfidenceIntervalAverageDoseRate.ConvertIntervalDoseRateSwitchAverageUnity(AverageDoseRate.GetDoseRateUnity().Item2).FormatToString() +
                             AverageDoseRate.GetDoseRateUnity().Item2;
        Error = CalibrationMeasureComputer.CalculPercentErrorBetweenTheoricalAndMeasuredValuesDoseRate(
            TheoricalDoseRate, AverageDoseRate);
        CumulativeDose = CalibrationMeasureComputer.CalculCumulativeDose(AverageDoseRate, Duration);
        IntervalCumulativeDose = CalibrationMeasureComputer.CalculCumulativeDose(
            ConfidenceIntervalAverageDoseRate, Duration);
    }

    /// <summary>
    /// Count-only conformity run for the RDetect sensor; dose-rate fields keep their previous
    /// values.
    /// </summary>
    public void StartMeasureConformityVallatraLights()
    {
        Date = DateTime.Today.ToShortDateString();
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels
                    .CountingMeasureConformityVallatraLightsViewModel.Instance.UpdateTimer(_timer);
                CollectDatasForRdetect();
                return true;
            }

            CalculateDatasRdetect();
            SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels
                .CountingMeasureConformityVallatraLightsViewModel.Instance.EndMeasure();
            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }


    /// <summary>
    /// Count-rate only; nothing goes into the dose-rate list.
    /// </summary>
    private void CollectDatasForRdetect()
    {
        _durationCollectMeasure++;
        _countRateCollectMeasure.Add(SolveTia.Sensors.VallatraLights.RDetect.RDetectModel.Instance.CPS);
    }

    /// <summary>
    /// Error here compares count rates rather than dose rates, using the same whole-percent
    /// formula; it needs a non-null TheoricalCountRate.
    /// </summary>
    private void CalculateDatasRdetect()
    {
        AverageCountRate = CalibrationMeasureComputer.CalculAverageOfCountRate(_countRateCollectMeasure.Sum(), _durationCollectMeasure);
        ConfidenceIntervalAverageCountRate =
            CalibrationMeasureComputer.CalculInterval(_countRateCollectMeasure);

        AverageCountRateTxt = AverageCountRate.GetCountRateUnity().Item1.FormatToString() + " ± " +
                              ConfidenceIntervalAverageCountRate.ConvertIntervalCountRateSwitchAverageUnity(AverageCountRate.GetCountRateUnity().Item2).FormatToString() + AverageCountRate.GetCountRateUnity().Item2;
        Error = Math.Round(
            Math.Abs(((TheoricalCountRate - AverageCountRate) / TheoricalCountRate).Value) * 100.0, 0);
    }

    /// <summary>
    /// Calibration count-rate run for the VallatraCrn sensor, reporting to CountRateViewModel.
    /// </summary>
    public void StartMeasureVallatraCrnCountRateViewCalibration()
    {
        Date = DateTime.Today.ToShortDateString();
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                CountRateViewModel.Instance.UpdateTimer(_timer);
                CollectDatasForVallatraCrn();
                return true;
            }

            CalculateDatasVallatraCRN();
            CountRateViewModel.Instance.EndMeasure();
            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }

    /// <summary>
    /// Shared with the conformity variant below; only count-rate results and Error are updated.
    /// </summary>
    private void CalculateDatasVallatraCRN()
    {
        AverageCountRate = CalibrationMeasureComputer.CalculAverageOfCountRate(_countRateCollectMeasure.Sum(), _durationCollectMeasure);
        ConfidenceIntervalAverageCountRate =
            CalibrationMeasureComputer.CalculInterval(_countRateCollectMeasure);

        AverageCountRateTxt = AverageCountRate.GetCountRateUnity().Item1.FormatToString() + " ± " +
                              ConfidenceIntervalAverageCountRate.ConvertIntervalCountRateSwitchAverageUnity(AverageCountRate.GetCountRateUnity().Item2).FormatToString() + AverageCountRate.GetCountRateUnity().Item2;
        Error = Math.Round(
            Math.Abs(((TheoricalCountRate - AverageCountRate) / TheoricalCountRate).Value) * 100.0, 0);
    }

    private void CollectDatasForVallatraCrn()
    {
        _durationCollectMeasure++;
        _countRateCollectMeasure.Add(SolveTia.Sensors.VallatraCRN.VallatraCrnModel.Instance.Cps);
    }

    /// <summary>
    /// Countdown and collection always run, but the timer and end notifications only reach the
    /// conformity view model while the active sensor checks as VallatraCrn.
    /// </summary>
    public void StartMeasureVallatraCrnCountRateViewConformity()
    {
        Date = DateTime.Today.ToShortDateString();
        Device.StartTimer(TimeSpan.FromSeconds(1.0), delegate
        {
            if (_timer > 0)
            {
                _timer--;
                if (SensorsChecker.IsVallatraCrn())
                {
                    SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels
                        .CountRateConformityVallatraCrnViewModel.Instance.UpdateTimer(_timer);
                }

                CollectDatasForVallatraCrn();
                return true;
            }

            CalculateDatasVallatraCRN();
            if (SensorsChecker.IsVallatraCrn())
            {
                SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels
                    .CountRateConformityVallatraCrnViewModel.Instance.EndMeasure();
            }

            _countRateCollectMeasure.Clear();
            _doseRateCollectMeasure.Clear();
            _numberTrameReceivedMeasure = 0.0;
            _durationCollectMeasure = 0.0;
            return false;
        });
    }
}
