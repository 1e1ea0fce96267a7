/*
 * Drives the calibration screens end to end and pins the calculations behind them. Each scenario
 * connects a simulated sensor through SensorSession and works the shared view-model instances on
 * the main thread through On. It lets the headless host advance time with wait commands and
 * answers the save or open picker with a path in AppFixture.DataDir through Answer. It then checks
 * the factor held by the simulated device or the sensor model, and reads the exported workbook,
 * CSV or PDF back with ClosedXML or PdfPig. Because the view models are single shared instances,
 * each measuring scenario clears ListOfMeasures before MeasureFor takes the last measure. The
 * theories feed fixed numbers to CalibrationMeasureComputer, VallatraOpComputer and the unit
 * extensions.
 */
using System.ComponentModel;
using System.Globalization;
using ClosedXML.Excel;
using SensorSimulator;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Utils.Extensions;
using SolveTia.ViewModels.CalibrationViewModels;
using SolveTia.Views.PopUps;
using UglyToad.PdfPig;

namespace SolveTia.Tests;

/// <summary>Calibration (J20–J24) through its view models against the simulated sensors, and the calculations they rest on.</summary>
public class CalibrationTests
{
    /// <summary>
    /// Expected export strings are built in French format, so 0.3 is compared as "0,3".
    /// </summary>
    static readonly CultureInfo Fr = new("fr-FR");

    /// <summary>
    /// Waits at most 30 seconds for the action on the main thread; unlike the overload below, the
    /// result of Wait is not asserted.
    /// </summary>
    static void On(Action a) => MainThread.InvokeOnMainThreadAsync(a).Wait(TimeSpan.FromSeconds(30));

    /// <summary>
    /// Chosen for lambdas that return a task, such as Recalibrate, so the async work ends before
    /// the next assertion; not finishing within 30 seconds fails the test.
    /// </summary>
    static void On(Func<Task> a) => Assert.True(MainThread.InvokeOnMainThreadAsync(a).Wait(TimeSpan.FromSeconds(30)));

    /// <summary>Starts an export, answers the save or open picker with a file of the test folder, returns its path.</summary>
    static string Answer(Action start, string name, double before = 1)
    {
        // The answer is a file in the folder the fixture also gives the app through
        // SOLVETIA_FILES_DIR, so the test can read what was written.
        var path = Path.Combine(AppFixture.DataDir, name);
        // Not awaited, because the export waits on the picker that the following host commands
        // answer; `before` seconds give it time to reach that picker.
        MainThread.InvokeOnMainThreadAsync(start);
        // Invariant formatting keeps the command parseable: 4.5 prints as "4.5", where the
        // fixture's fr-FR culture would give "4,5".
        AppFixture.Run("wait " + before.ToString(CultureInfo.InvariantCulture));
        AppFixture.Run("answer " + path);
        // Leaves 1.5 seconds for the file to be written before the caller opens it.
        AppFixture.Run("wait 1.5");
        return path;
    }

    /// <summary>Records the successive values of a text property of a view model.</summary>
    static List<string> Record(INotifyPropertyChanged vm, string property, Func<string> read)
    {
        var seen = new List<string>();
        // The value is read when the event fires, so each successive text is kept; the lock covers
        // events raised off the main thread, as by Recalibrate below.
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == property) lock (seen) seen.Add(read()); };
        return seen;
    }

    /// <summary>The "Recalibrer" button of DosimetryView runs the write off the main thread.</summary>
    static void Recalibrate(DosimetryViewModel vm) => Assert.True(Task.Run(() => vm.Recalibrate()).Wait(TimeSpan.FromSeconds(30)));

    /// <summary>
    /// The bytes are read first, so the workbook is built from a copy and the file itself is not
    /// kept open.
    /// </summary>
    static IXLWorksheet Sheet(string path) => new XLWorkbook(new MemoryStream(File.ReadAllBytes(path))).Worksheet(1);

    /// <summary>
    /// Five seconds of host time cover the 3-second measures the callers start. Both lists are
    /// searched because callers use either view model, and the caller clears its list first, so the
    /// last entry is the new measure.
    /// </summary>
    static Measure MeasureFor(Action start)
    {
        On(start);
        AppFixture.Run("wait 5");
        return DosimetryViewModel.Instance.ListOfMeasures.Concat(CountRateViewModel.Instance.ListOfMeasures).Last();
    }

    [Fact]
    public void J20_dose_rate_calibration_refuses_an_empty_factor_writes_the_suggested_one_and_exports_the_measure()
    {
        // Disposing the session at the end of the test releases the simulated sensor before the
        // next test connects one.
        using var s = SensorSession.Connect("box", "VallatraBox 2");
        var vm = DosimetryViewModel.Instance;
        var texts = Record(vm, nameof(vm.ValidationText), () => vm.ValidationText);
        var m = MeasureFor(() => { vm.ListOfMeasures.Clear(); vm.TheoricalDoserate = 0.3; vm.MeasureDuration = 3; vm.StartMesure(); });
        Assert.Equal(0.3, m.TheoricalDoseRate);

        // A null factor must give the error text and leave the simulated sensor at its factor of
        // 1.
        vm.NewCalibrationFactor = null;
        Recalibrate(vm);
        Assert.Contains(AppRes.recalibrer_error, texts);
        Assert.Equal(1f, ((NewSensor)s.Sim.Device).Factor);

        On(() => vm.SuggestCalibrationFactor());
        // With the actual factor 1 and the reference 0.3, the suggestion is 0.3 divided by the
        // measured average, as the theory below pins.
        Assert.Equal(CalibrationMeasureComputer.SuggestDoseRateCalibrationFactor(1, 0.3, m.AverageDoseRate), vm.NewCalibrationFactor);
        texts.Clear();
        Recalibrate(vm);
        Assert.Contains(AppRes.recalibrer_validation, texts);
        // After the frame serialized from 240 is sent and a second passes, VallatraBoxModel must
        // hold the written factor as a float.
        On(() => GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240)));
        AppFixture.Run("wait 1");
        Assert.Equal((float)vm.NewCalibrationFactor, VallatraBoxModel.Instance.CalibrationFactor);

        // Only a selected measure is written to the export.
        m.Selected = true;
        var ws = Sheet(Answer(() => vm.ExportMeasureButtonClickedAsync(), "j20.xlsx"));
        Assert.Equal(GlobalSession.Instance.Sensor.SerialNumber, ws.Cell("C4").GetString());
        // E13 holds the reference rate in French format, F13 the average with two decimals, and
        // J13 the cumulative dose with its unit.
        Assert.Equal("0,3", ws.Cell("E13").GetString());
        Assert.Equal(m.AverageDoseRate.ToString("0.00", Fr), ws.Cell("F13").GetString());
        Assert.Equal(m.CumulativeDose.SetCumulativeDoseUnity(), ws.Cell("J13").GetString()); // with its unit
    }

    [Fact]
    public void J21_energy_calibration_of_a_VallatraOp_writes_the_suggested_factor_and_exports_the_spectrum()
    {
        using var s = SensorSession.Connect("op", "VallatraOp");
        var vm = SpectrometryViewModel.Instance;
        // The taps and inputs go through the host in this order: calibration screen, spectrum
        // start, 6 seconds of acquisition, then the first isotope, an energy window of 500 to
        // 1200, and the automatic search.
        AppFixture.Run("tap CalibrationButton");
        On(() => vm.InitSpectrum());
        AppFixture.Run("wait 6");
        foreach (var c in new[] { "pick PickerIsotope 0", "type EntryEnergieMinimum 500", "type EntryEnergieMaximum 1200", "tap NormalBlueButton", "tap Auto" })
            AppFixture.Run(c);
        // The first isotope gives the 662 reference, exported as 137Cs in L2 below.
        Assert.Equal(662, vm.TheoricalValueEnergy);
        Assert.InRange(vm.EnergyValue, 630, 700);
        Assert.Equal(VallatraOpComputer.SuggestSpectrometryFactor(vm.EnergyValue), vm.NewFactorValue);

        On(() => vm.SentFactorEnergyToVallatraOp());
        // Compared to six decimals, since the model holds the factor sent to the sensor.
        Assert.Equal(vm.NewFactorValue, VallatraOpModel.Instance.CalibrationFactorEnergy, 6);
        Assert.Equal(vm.NewFactorValue, vm.FactorValue, 6);

        var ws = Sheet(Answer(() => vm.Export_SpectrometryDatas(), "j21.xlsx"));
        Assert.Equal(GlobalSession.Instance.Sensor.SerialNumber, ws.Cell("H3").GetString());
        Assert.Equal("137Cs", ws.Cell("L2").GetString());
        // The exported factor has four decimals, for example 0.9820 becomes "0,9820".
        Assert.Equal(vm.NewFactorValue.ToString("0.0000", Fr), ws.Cell("L6").GetString());
    }

    [Fact]
    public void J22_count_rate_calibration_of_a_VallatraCRN_refuses_an_out_of_range_factor_writes_the_suggested_one_and_exports()
    {
        using var s = SensorSession.Connect("crn", "VallatraCRN");
        var vm = CountRateViewModel.Instance;
        var texts = Record(vm, nameof(vm.ValidationText), () => vm.ValidationText);
        var m = MeasureFor(() => { vm.ListOfMeasures.Clear(); vm.TheoricalCountRate = 20; vm.MeasureDuration = 3; vm.StartMesure(); });

        // 50 is a factor the view model must refuse; the lambda returns the Recalibrate task, so
        // the waiting overload of On is used.
        On(() => { vm.NewCalibrationFactor = 50; return vm.Recalibrate(); });
        Assert.Contains(AppRes.recalibrer_error, texts);

        On(() => vm.SuggestCalibrationFactor());
        Assert.Equal(CalibrationMeasureComputer.SuggestCountRateCalibrationFactor(1, 20, m.AverageCountRate), vm.NewCalibrationFactor);
        On(() => vm.Recalibrate());
        AppFixture.Run("wait 1");
        Assert.Equal((float)vm.NewCalibrationFactor, VallatraCrnModel.Instance.CalibrationFactor);

        m.Selected = true;
        var ws = Sheet(Answer(() => vm.ExportMeasureButtonClickedAsync(), "j22.xlsx"));
        Assert.Equal(GlobalSession.Instance.Sensor.SerialNumber, ws.Cell("C4").GetString());
        // C13 holds the average count rate with two decimals and E13 the reference rate of 20.
        Assert.Equal(m.AverageCountRate.ToString("0.00", Fr), ws.Cell("C13").GetString());
        Assert.Equal("20", ws.Cell("E13").GetString());
    }

    [Fact]
    public void J23_control_table_behind_the_internal_licence_refuses_a_short_csv_writes_a_full_one_and_reads_it_back()
    {
        using var s = SensorSession.Connect("op", "VallatraOp");
        // The table button stays hidden, so the popup's view model is driven directly.
        Assert.False(DatasViewModel.Instance.IsVisibleAsservissementTableButton);
        var vm = AsservissementPopupViewModel.Instance;
        // 501 values 0, 0.25, …, 125; short.csv drops the first, so 500 lines are refused and the
        // 501 lines of table.csv are accepted.
        var table = Enumerable.Range(0, 501).Select(i => i * 0.25f).ToArray();
        File.WriteAllLines(Path.Combine(AppFixture.DataDir, "short.csv"), table.Skip(1).Select(v => v.ToString(Fr)));
        File.WriteAllLines(Path.Combine(AppFixture.DataDir, "table.csv"), table.Select(v => v.ToString(Fr)));

        Answer(() => vm.SelectAsservissementTableFile(), "short.csv");
        Assert.Equal(AppRes.error_content_file, DatasViewModel.Instance.ErrorMessage);
        Answer(() => vm.SelectAsservissementTableFile(), "table.csv");
        // Recording starts after the file is loaded, so only the messages of the send are caught.
        var texts = Record(DatasViewModel.Instance, nameof(DatasViewModel.ErrorMessage), () => DatasViewModel.Instance.ErrorMessage);
        On(() => vm.SendAsservissmentTableToSensor());
        Assert.Contains(AppRes.asservissment_table_send, texts);
        // The simulated sensor must hold exactly the 501 floats sent.
        Assert.Equal(table, ((NewSensor)s.Sim.Device).ControlTable);

        var ws = Sheet(Answer(() => vm.GetTable(), "j23.csv", 4.5));
        // Each value read back comes on its own row, A1 to A501, in French format.
        Assert.Equal(table.Select(v => v.ToString(Fr)), Enumerable.Range(1, 501).Select(i => ws.Cell($"A{i}").GetString()));
    }

    [Theory]
    [InlineData("box-old", "VallatraBox (GM)", 5)]
    [InlineData("stick", "VallatraStick", 8)]
    public void J24_old_sensor_calibration_writes_its_factor_and_reports_to_xlsx_and_pdf(string model, string card, double connect)
    {
        using var s = SensorSession.Connect(model, card, connect);
        (double Factor, int Date) Device() => s.Sim.Device switch { OldBox b => (b.Factor, b.LastCal), Stick k => (k.Factor, k.CalibrationDate ?? 0), _ => default };
        var vm = DosimetryViewModel.Instance;
        var m = MeasureFor(() => { vm.ListOfMeasures.Clear(); vm.TheoricalDoserate = 0.5; vm.MeasureDuration = 3; vm.StartMesure(); });
        On(() => vm.SuggestCalibrationFactor());
        // Here the suggestion is 0.5 × 1 over the measured average, kept to four decimals; an
        // average of 0.49 gives 1.0204.
        Assert.Equal(Math.Round(0.5 * 1 / m.AverageDoseRate, 4), vm.NewCalibrationFactor);
        var factor = vm.NewCalibrationFactor.Value;
        Recalibrate(vm);
        Assert.Equal(factor, Device().Factor, 4);
        Assert.Equal(factor, vm.ActualCalibrationFactor.Value, 4);

        m.Selected = true;
        // The measure is marked compliant before the report is built.
        m.CurrentState = MEASURE_STATE.COMPLIANT;
        var serial = GlobalSession.Instance.GlobalOldSensor.SerialNumber;
        var dose = m.AverageDoseRate.ToString("0.00", Fr);
        // Opens the report popup and types the comment that the PDF must show after "Commentaires
        // :".
        foreach (var line in new[] { "tap CalibrationButton", "tap Éditer le rapport", "type Editor Source de contrôle neuve" })
            AppFixture.Run(line);
        var ws = Sheet(Answer(() => DatasViewModel.Instance.ExportCalibration_ClickedAsync(false), "j24.xlsx"));
        var cells = ws.CellsUsed().Select(c => c.GetString()).ToList();
        Assert.Contains(serial, cells);
        // StartsWith is used because the cell may carry more text after the two-decimal dose rate.
        Assert.Contains(cells, c => c.StartsWith(dose));
        // Recalibrating must also have stored a non-zero calibration date on the sensor.
        Assert.NotEqual(0, Device().Date);

        using var pdf = PdfDocument.Open(Answer(() => DatasViewModel.Instance.ExportCalibration_ClickedAsync(true), "j24.pdf"));
        var text = string.Concat(pdf.GetPages().Select(p => p.Text));
        Assert.Contains(serial, text);
        Assert.Contains(dose, text);
        Assert.Contains("Commentaires : Source de contrôle neuve", text);
        // Closes the report popup so that later tests do not find it open.
        On(() => CalibrationReportPopUp.Instance.Dismiss());
    }

    [Theory]
    [InlineData(1.0, 2.0, 0.5, 4.0)]
    [InlineData(2.381, 0.3, 0.29, 2.4631)]
    [InlineData(1.0, 1.0, 3.0, 0.3333)]
    [InlineData(1.0, null, 1.0, 0.0)]
    [InlineData(1.0, 1.0, 0.0, double.PositiveInfinity)]
    public void Suggested_factor_is_the_actual_one_times_reference_over_measured(double? actual, double? reference, double? measured, double expected)
    {
        Assert.Equal(expected, CalibrationMeasureComputer.SuggestDoseRateCalibrationFactor(actual, reference, measured));
        Assert.Equal(expected, CalibrationMeasureComputer.SuggestCountRateCalibrationFactor(actual, reference, measured));
    }

    [Theory]
    [InlineData(2.0, 1.5, 25)]
    [InlineData(0.3, 0.29, 3)]
    [InlineData(1.0, 0.39, 61)]
    [InlineData(null, 1.0, 0)]
    public void Percent_error_between_reference_and_measured_dose_rate(double? reference, double? measured, int expected)
        => Assert.Equal(expected, CalibrationMeasureComputer.CalculPercentErrorBetweenTheoricalAndMeasuredValuesDoseRate(reference, measured));

    [Theory]
    [InlineData(3.6, 3600, 3.6)]
    [InlineData(0.29, 5, 0.0)]
    [InlineData(null, 10, 0.0)]
    public void Cumulative_dose_is_the_average_dose_rate_over_the_duration(double? rate, int seconds, double expected)
        => Assert.Equal(expected, CalibrationMeasureComputer.CalculCumulativeDose(rate, seconds));

    [Theory]
    [InlineData(new[] { 5.0 }, 0.0)]
    [InlineData(new[] { 5.0, 5.0, 5.0 }, 0.0)]
    [InlineData(new[] { 0.0, 2.0 }, 13.968)] // Student t (1 degree of freedom) at 97.725 % × σ/√n
    public void Confidence_interval_of_the_samples(double[] samples, double expected)
        => Assert.Equal(expected, CalibrationMeasureComputer.CalculInterval(samples.ToList()), 3);

    [Theory]
    [InlineData(137.0, 5, 27.4)]
    [InlineData(10.0, 3, 3.33)]
    public void Averages_are_rounded_to_two_decimals(double sum, double count, double expected)
    {
        // 137 / 5 = 27.4, and 10 / 3 = 3.333… is kept as 3.33.
        Assert.Equal(expected, CalibrationMeasureComputer.CalculAverageOfCountRate(sum, count));
        Assert.Equal(expected, CalibrationMeasureComputer.CalculAverageOfDoseRate(sum, count));
    }

    [Theory]
    [InlineData(895.67, 0.982)]
    [InlineData(1000.0, 0.9763)]
    [InlineData(662.0, 1.0001)]
    public void Suggested_energy_factor_follows_the_measured_peak(double energy, double expected)
        => Assert.Equal(expected, VallatraOpComputer.SuggestSpectrometryFactor(energy));

    [Theory]
    [InlineData(0, 16.769)]
    [InlineData(1, 20.1259473267)]
    [InlineData(331, 911.770)]
    public void Channel_to_energy_polynomial(int channel, double keV)
        => Assert.Equal(keV, channel.TransformChannelInEnergy(), 3);

    [Theory]
    [InlineData(662, 895, 35)]
    [InlineData(662, 662, 0)]
    [InlineData(1333, 1300, 2)]
    public void Percent_error_between_reference_and_measured_energy(int reference, int measured, int expected)
        => Assert.Equal(expected, VallatraOpComputer.CalculPercentErrorBetweenTheoricalAndMeasuredEnergyValues(reference, measured));

    [Theory]
    [InlineData(12.5, "12,50 cps")]
    [InlineData(999.99, "999,99 cps")]
    [InlineData(1234.5, "1,23 kcps")]
    [InlineData(1239999.0, "1,23 Mcps")]
    [InlineData(999.995, " Ovl.")]
    [InlineData(-1.0, " Ovl.")]
    public void Count_rate_takes_the_unit_of_its_range(double cps, string expected)
    {
        // Formatting follows the current culture, so the comma decimals expected here need fr-FR
        // on this thread.
        CultureInfo.CurrentCulture = Fr;
        Assert.Equal(expected, cps.SetCountRateUnity());
    }

    [Theory]
    [InlineData(0.29, 0.29, " µSv/h", 0.07, 0.07)]
    [InlineData(1500.0, 1.5, " mSv/h", 250.0, 0.25)]
    [InlineData(2500000.0, 2.5, " Sv/h", 500000.0, 0.5)]
    [InlineData(1e9, 1e9, " Ovl.", 3.0, 0.0)]
    public void Dose_rate_and_its_interval_take_the_unit_of_the_average(double rate, double value, string unit, double interval, double intervalInUnit)
    {
        // The unit follows the average: 1500 µSv/h is 1.5 mSv/h, and its interval of 250 becomes
        // 0.25 in that unit; an overflowing rate keeps its value and gives an interval of 0.
        var (v, u) = rate.GetDoseRateUnity();
        Assert.Equal((value, unit), (v, u));
        Assert.Equal(intervalInUnit, interval.ConvertIntervalDoseRateSwitchAverageUnity(u), 6);
    }

    [Theory]
    [InlineData(3.5, "3,50 µSv")]
    [InlineData(12345.0, "12,34 mSv")]
    [InlineData(null, "-")]
    public void Cumulative_dose_converter_shows_the_unit_of_its_range(double? dose, string expected)
    {
        CultureInfo.CurrentCulture = Fr;
        // 12345 µSv shows "12,34 mSv", cut to two decimals; a null dose shows "-".
        Assert.Equal(expected, new SolveTia.Utils.Converters.UnitsConverters.CumulativeDoseUnityConverter().Convert(dose, typeof(string), null, Fr));
    }
}
