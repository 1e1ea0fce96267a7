/*
 * Drives the conformity workflow end to end through the host's text commands (tap, type, pick,
 * wait, show, answer) against simulated sensors. It then checks the generated report text, the
 * exported PDF and workbook, and the serial number stored in the simulator, and it also calls a
 * few calculators and converters directly. Every workflow test follows the same order: set the
 * report company, connect a product, pass the check-list and self-test, run a measure, mark
 * conformity, assign a serial where the product has none, and generate the report. Steps collects
 * the printed output of each command and fails on any missing element, so later assertions can
 * search that text. NewProduct owns the simulator and the serial-devices environment variable for
 * one test, and Report reads the first page of the PDF back out of the viewer's label.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using SensorSimulator;
using SolveTia.Appli;
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Utils.Converters;
using SolveTia.Views.ConformityViews;
using UglyToad.PdfPig;

namespace SolveTia.Tests;

/// <summary>
/// Conformity (J25–J29): check-list and self-test, measure, serial number of a new product, report,
/// run through the host on a simulated product that has no serial number yet.
/// </summary>
public class ConformityTests
{
    /// <summary>
    /// Message printed when the report is generated while the company name is empty; the box test
    /// expects it before filling in a company.
    /// </summary>
    const string RefusedCompany = "Veuillez compléter les informations de votre société";

    // J25, J36 : la société saisie sur la page Profil est reprise par le rapport, avec les mesures de la séance
    [Fact]
    public void VallatraOp_conformity_report_carries_the_profile_company_the_spectrometry_and_the_dose_rate_measured()
    {
        // The profile is filled through the UI here rather than through Company, so the test also
        // covers that the saved profile reaches the report; the logo and footer paths come from
        // Png.
        Steps("tap Profil", "type CompanyNameEntry Atelier Dupont", "type CompanyAddressEntry 3 rue des Lilas, Lyon",
              "type CompanyLogoPathEntry " + Png("melsarix_logo"), "type CompanyFooterPathEntry " + Png("melsarix_footer"), "tap SaveCompanyButton", "tap Connexion");
        // un autre capteur d'abord : les vues de l'Op sont alors construites sans Op connecté, le rapport doit pourtant se générer
        using (SensorSession.Connect("crn", "VallatraCRN")) { }
        using var s = SensorSession.Connect("op", "VallatraOp");
        // The check-list tap opens the control list, and the 3.5 s wait lets the test procedure
        // finish before the screen is read.
        Steps("tap ConformityButton", "wait 1", "tap Vérifier les contrôles", "tap Procédure de tests", "wait 3.5");
        Assert.Contains("Autotests réussis", Steps("show"));
        // Six controls for this model, each ticked valid through its even checkbox index, then the
        // list is closed.
        Steps(CheckAll(6).Append("tap Terminer les contrôles").ToArray());
        // Picks the first isotope and a 600–750 keV window, types 3 into the dosimetry count box
        // and starts; the 4.5 s wait covers the measure.
        Steps("pick PickerIsotope 0", "type EntryEnergieMinimum 600", "type EntryEnergieMaximum 750", "tap NormalBlueButton",
              "type DosimetrySfNumericIntegerTextBox 3", "tap Démarrer la mesure", "wait 4.5");
        var screen = Steps("show");
        // The measured dose rate exactly as the list shows it, value ± uncertainty and unit, later
        // matched literally in the report.
        var measured = MeasuredValue(screen, "µSv/h");
        // The measured energy is shown with a dot, so it is parsed invariantly and rewritten in
        // French format with two decimals, e.g. 661.5 becomes "661,50", the form the report uses.
        var energy = double.Parse(Regex.Match(screen, "#EntryEnergieMesuree \"([\\d.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture).ToString("0.00", new CultureInfo("fr-FR"));
        // la mesure hors tolérance (20 %) est déclarée non conforme : Non défini -> Conforme -> Non conforme ; la spectrométrie conforme
        Steps("tap Éditer le rapport de conformité", "tap SfCheckBox[0]", "tap Non défini", "tap Conforme", "tap Non défini", "tap BigBlueButton");

        var report = Report("tap Générer le rapport de conformité");
        Assert.Contains("Établi par : Atelier Dupont", report);
        Assert.Contains("Type de contrôle :Annuel", report);   // the Op has its serial number
        Assert.Contains("3 rue des Lilas, Lyon", report);
        // The spectrometry row holds the 662 keV reference with its asterisk, the measured energy
        // in French format, a percent and the "Oui" left by the checkbox sequence.
        Assert.Matches($"Spectrométrie .*662,00 keV\\* {energy} keV .*% Oui", report);
        // ± 0,2 µSv/h is the 20 % tolerance that the tolerance theory gives for a reference of 1;
        // the percent error and "Non" follow.
        Assert.Matches(Regex.Escape(measured) + @"Tolérance 20 % \(± 0,2 µSv/h\)\d+ % Non", report);
        Assert.Contains("Le matériel n'est pas conforme.", report);
    }

    [Fact]
    public async Task VallatraBox_conformity_refuses_an_empty_serial_and_exports_a_pdf_and_a_workbook_with_the_new_serial_and_the_measure()
    {
        // An empty company name makes report generation refused later, which this test checks
        // before setting a real name.
        await Company("");
        using var p = new NewProduct("box", "VallatraBox");
        Steps("tap ConformityButton", "wait 1", "tap Vérifier les contrôles", "tap Procédure de tests", "wait 3.5");
        // the LED row, found by its caption, is ticked "non conforme"
        var list = Steps("show");
        // Counts the checkbox lines printed before the LED caption; that count is the index of the
        // LED row's first box, e.g. 6 boxes before it make the row boxes 6 and 7.
        var led = Regex.Matches(list[..list.IndexOf("\"Voyants lumineux (LED)\"")], @"^\s*CheckBox\b", RegexOptions.Multiline).Count;
        // After the first four controls are ticked valid, the LED row's second box (led + 1) marks
        // it non conforme.
        Steps(CheckAll(4).Append($"tap CheckBox[{led + 1}]").Append("tap Terminer les contrôles").ToArray());
        Steps("type DosimetrySfNumericIntegerTextBox 3", "tap Démarrer la mesure", "wait 4.5");
        var measured = MeasuredValue(Steps("show"), "µSv/h");
        Steps("tap Éditer le rapport de conformité", "tap SfCheckBox[0]", "tap Non défini", "tap Attribuer le numéro de série");
        // With the mask still empty the save button is printed as disabled, so an empty serial
        // cannot be stored.
        Assert.Contains("disabled: Enregistrer le numéro de série", Steps("tap Enregistrer le numéro de série"));
        // The 7 s wait covers writing the serial to the simulated sensor, whose counter then reads
        // the six typed digits as a number.
        Steps("type maskedEdit 000888", "tap Enregistrer le numéro de série", "wait 7");
        Assert.Equal(888, p.Sensor.Increment);
        // Generation is refused while the company is empty; "Valider" closes the message before
        // the company is set.
        Assert.Contains(RefusedCompany, Steps("tap Générer le rapport de conformité", "wait 0.5"));
        Steps("tap Valider");
        await Company("Fenbetor Test");
        // The popup is kept open because the export buttons are tapped on it; it is dismissed by
        // hand once the PDF has been read.
        var report = Report("tap Générer le rapport de conformité", close: false);
        Assert.Contains("Numéro de série : 0310-000888", report);
        Assert.Contains("État du boîtier Oui", report);
        Assert.Contains("LED Non", report);
        Assert.Contains("Le matériel n'est pas conforme.", report);

        var pdf = Path.Combine(AppFixture.DataDir, "box-conformity.pdf");
        var xlsx = Path.Combine(AppFixture.DataDir, "box-conformity.xlsx");
        // Each export opens a file dialog that the "answer" command fills with the target path;
        // the short waits let the dialog appear and the file be written.
        Steps("tap Exporter en PDF", "wait 0.3", "answer " + pdf, "wait 0.5", "tap Exporter en Excel", "wait 0.3", "answer " + xlsx, "wait 0.5");
        using (var doc = PdfDocument.Open(pdf))
        {
            // The text of all pages is joined, so the checks do not depend on where the pages
            // break.
            var text = string.Join("\n", doc.GetPages().Select(pg => pg.Text));
            Assert.Contains("0310-000888", text);
            Assert.Contains(measured, text);
        }
        await MainThread.InvokeOnMainThreadAsync(() => ConformityReportPopup.Instance.Dismiss());
        using var book = new XLWorkbook(xlsx);
        var sheet = book.Worksheet(1);
        // Fixed cells of the first worksheet hold the serial, the measured value and the
        // conclusion.
        Assert.Equal("0310-000888", sheet.Cell("C17").GetString());
        Assert.Equal(measured, sheet.Cell("E22").GetString());
        Assert.Equal("Le matériel n'est pas conforme.", sheet.Cell("A28").GetString());
        // the conformity date written with the report is on the parameter page of the same run
        Assert.Matches($"Date de conformité\"\\s+Label #ContentText \"{DateTime.Now:dd/MM/yyyy}\"", Steps("tap ParameterButton", "show"));
    }

    [Fact]
    public async Task VallatraCrn_conformity_with_a_count_rate_out_of_tolerance_concludes_not_conform()
    {
        await Company("Fenbetor Test");
        using var p = new NewProduct("crn", "VallatraCRN");
        Steps("tap ConformityButton", "wait 1", "tap Vérifier les contrôles", "tap Procédure de tests", "wait 3.5");
        Steps(CheckAll(7).Append("tap Terminer les contrôles").ToArray());
        // A source named 137Cs is added with a theoretical count rate of 20 before measuring.
        Steps("type \"Nom de la source\" 137Cs", "tap Ajouter", "type TheoricalEntry 20", "type DosimetrySfNumericIntegerTextBox 3", "tap Démarrer la mesure", "wait 4.5");
        Assert.Contains("Label \"20,00 cps\"", Steps("show"));   // the measure list writes the reference with its unit
        // la mesure hors tolérance (20 %) est déclarée non conforme : Non défini -> Conforme -> Non conforme
        Steps("tap Éditer le rapport de conformité", "tap SfCheckBox[0]", "tap Non défini", "tap Conforme", "tap Attribuer le numéro de série",
              "type maskedEdit 000999", "tap Enregistrer le numéro de série", "wait 7");
        Assert.Equal(999, p.Sensor.Increment);
        var report = Report("tap Générer le rapport de conformité");
        Assert.Contains("Numéro de série : 1810-000999", report);
        // ± 4 cps is 20 % of the 20 cps reference; the percent error has one or two digits and the
        // row ends in "Non".
        Assert.Matches(@"137Cs 20 cps \d+,\d+ ± \d+,\d+ cpsTolérance 20 % \(± 4 cps\)\d{1,2} % Non", report);
        Assert.Contains("Le matériel n'est pas conforme.", report);
    }

    [Fact]
    public async Task Rdetect_conformity_self_test_counting_serial_and_report()
    {
        await Company("Fenbetor Test");
        // This model gets 4 s after the card tap instead of the default 3.
        using var p = new NewProduct("rdetect", "VallatraLights", 4);
        // No check-list step for this model: the test procedure is tapped directly and its
        // self-test result is checked.
        Steps("tap ConformityButton", "wait 1", "tap Procédure de tests", "wait 3.5");
        Assert.Contains("Autotests réussis", Steps("show"));
        // the variant of the connected Rdetect (USB) is ticked for the report
        Steps("type TheoricalEntry 8", "type CountingMeasureSfNumericIntegerTextBox 3", "tap Démarrer la mesure", "wait 4.5");
        var measured = MeasuredValue(Steps("show"), "cps");
        Steps("tap Éditer le rapport de conformité", "tap SfCheckBox[0]", "tap Non défini", "tap Attribuer le numéro de série",
              "type maskedEdit 000555", "tap Enregistrer le numéro de série", "wait 7");
        Assert.Equal(555, p.Sensor.Increment);
        var report = Report("tap Générer le rapport de conformité");
        Assert.Contains("Numéro de série : 1000-000555", report);
        var fr = new System.Globalization.CultureInfo("fr-FR");
        // The measured value is reparsed and reprinted in French culture, which drops trailing
        // zeros, so "8,50 ± …" yields "8,5", the form the report writes.
        Assert.Matches("Mesure 8 cps " + double.Parse(measured.Split(' ')[0], fr).ToString(fr) + @" cps \d{1,2} %", report);
    }

    [Fact]
    public async Task RadConnect_conformity_check_list_dose_rate_serial_and_report()
    {
        await Company("Fenbetor Test");
        using var p = new NewProduct("radnextgen", "RadConnect");
        Steps("tap ConformityButton", "wait 1", "tap Vérifier les contrôles", "tap Procédure de tests", "wait 3.5");
        // The five controls are ticked valid but the list is left open, so the conclusion can be
        // read while a box is changed.
        Steps(CheckAll(5).ToArray());
        // the state of the box (first line) ticked "non conforme", the other controls valid: not conform
        Assert.Contains("Conclusion : matériel non conforme", Steps("tap CheckBox[1]", "show"));
        // Re-ticking the first line valid makes the list conform again before closing, which the
        // final "conforme" conclusion depends on.
        Steps("tap CheckBox[0]", "tap Terminer les contrôles");
        Steps("type TheoricalEntry 0.15", "type DosimetrySfNumericIntegerTextBox 3", "tap Démarrer la mesure", "wait 4.5");
        // The text typed into the Editor becomes the comment block of the report.
        Steps("tap Éditer le rapport de conformité", "tap SfCheckBox[0]", "tap Non défini", "type Editor Batterie remplacée", "tap Attribuer le numéro de série",
              "type maskedEdit 000444", "tap Enregistrer le numéro de série", "wait 7");
        Assert.Equal(444, p.Sensor.Increment);
        var report = Report("tap Générer le rapport de conformité");
        Assert.Contains("Numéro de série : 0620-000444", report);
        // ± 0,03 µSv/h is 20 % of the 0,15 reference; the reference is matched with the Greek mu
        // and the measured value with the micro sign.
        Assert.Matches(@"0,15 μSv/h\* \d+,\d+ ± \d+,\d+ µSv/hTolérance 20 % \(± 0,03 µSv/h\)\d{1,2} % Oui", report);
        Assert.Contains("Bluetooth Oui", report);
        // The \n here is a real newline, produced by the unescaping in Report.
        Assert.Contains("Commentaires :\nBatterie remplacée", report);
        Assert.Contains("Le matériel est conforme.", report);
    }

    [Theory]
    [InlineData(1.0, 0.71, 29)]
    [InlineData(1.0, 0.44, 56)]
    [InlineData(1.0, 1.2, 20)]
    [InlineData(2.0, 2.0, 0)]
    [InlineData(0.5, 0.6, 20)]
    public void Percent_error_between_theoretical_and_measured_value(double theoretical, double measured, int percent)
    {
        // The cases fit the absolute gap as a whole percent of the theoretical value: |1.0 − 0.71|
        // / 1.0 gives 29, |0.5 − 0.6| / 0.5 gives 20, and equal values give 0.
        Assert.Equal(percent, CalibrationMeasureComputer.CalculPercentErrorBetweenTheoricalAndMeasuredValuesDoseRate(theoretical, measured));
    }

    [Theory]
    [InlineData(56.0, "56 %")]
    [InlineData(0.0, "0 %")]
    [InlineData(double.NaN, "-")]
    [InlineData(double.PositiveInfinity, "-")]
    public void Percent_error_as_the_report_writes_it(double error, string text)
    {
        // Finite values are written as a whole percent with a space before %, while NaN and
        // infinity become "-".
        Assert.Equal(text, new PercentErrorConverter().Convert(error));
    }

    [Theory]
    [InlineData(1.0, "Tolérance 20 % (± 0,2 µSv/h)", "Tolérance 20 % (± 0,2 cps)")]
    [InlineData(2.5, "Tolérance 20 % (± 0,5 µSv/h)", "Tolérance 20 % (± 0,5 cps)")]
    [InlineData(25.0, "Tolérance 20 % (± 5 µSv/h)", "Tolérance 20 % (± 5 cps)")]
    [InlineData(0.123, "Tolérance 20 % (± 0,0246 µSv/h)", "Tolérance 20 % (± 0,0246 cps)")]
    public async Task Tolerance_is_twenty_percent_of_the_reference(double reference, string doseRate, string countRate)
    {
        // "show" is run through the host first, then the tolerance properties are read on the main
        // thread.
        AppFixture.Run("show");
        var m = new Measure("12:00:00", 60, reference, 1);
        // The tolerance is 20 % of the third constructor argument, unrounded: 0.123 gives 0,0246,
        // and both units share the same number.
        Assert.Equal(doseRate, await MainThread.InvokeOnMainThreadAsync(() => m.ToleranceDoseRate));
        Assert.Equal(countRate, await MainThread.InvokeOnMainThreadAsync(() => m.ToleranceCountRate));
    }

    // ---- helpers ----

    static string Steps(params string[] commands)
    {
        // Commands run in order and their outputs are concatenated, so one search covers the whole
        // sequence; any "no such element" fails with the full output as the message.
        var printed = string.Concat(commands.Select(AppFixture.Run));
        Assert.False(printed.Contains("no such element"), printed);
        return printed;
    }

    /// <summary>Ticks "valide" for each control of the check-list popup (two boxes a line).</summary>
    static IEnumerable<string> CheckAll(int controls) => Enumerable.Range(0, controls).Select(i => $"tap CheckBox[{2 * i}]");

    /// <summary>The measured value of the first row of a measure list, as the list shows it.</summary>
    static string MeasuredValue(string screen, string unit) =>
        Regex.Match(screen, $"\"(\\d+,\\d+ ± \\d+,\\d+ {Regex.Escape(unit)})\"").Groups[1].Value is { Length: > 0 } v ? v : throw new Xunit.Sdk.XunitException("no measure in:\n" + screen);

    /// <summary>Generates the report and returns the PDF text shown by the report popup, then closes it.</summary>
    static string Report(string generate, bool close = true)
    {
        // Waits 5 s after generating, then until the PDF viewer appears, and appends that output
        // as well.
        var printed = Steps(generate, "wait 5") + AppFixture.WaitFor("SfPdfViewer");
        // The viewer line is followed by a label holding the first page's text with escaped
        // newlines; only a one-page report ("Page 1/1") matches, and each \n is turned back into a
        // real line break.
        var report = Regex.Match(printed, "SfPdfViewer.*\\n\\s*Label \"(Page 1/1:[^\\n]*)\"").Groups[1].Value.Replace("\\n", "\n");
        // Closing happens before the empty check, so a failed match still leaves the popup
        // dismissed.
        if (close) MainThread.InvokeOnMainThreadAsync(() => ConformityReportPopup.Instance.Dismiss()).Wait();
        Assert.False(string.IsNullOrEmpty(report), printed);
        return report;
    }

    /// <summary>The company of the report header (logo and footer are required with a company name).</summary>
    static Task Company(string name)
    {
        AppFixture.Run("show");
        return MainThread.InvokeOnMainThreadAsync(() =>
        {
            // The settings row is read, changed and written back; logo and footer are rewritten on
            // every call, even when the name is emptied.
            var settings = AppSettings.Select();
            settings.CompanyName = name;
            settings.CompanyLogoPath = Png("melsarix_logo");
            settings.CompanyFooterPath = Png("melsarix_footer");
            settings.Update();
        });
    }

    static string Png(string name)
    {
        var path = Path.Combine(AppFixture.DataDir, name + ".png");
        // The images come from the app assembly's embedded resources and are copied to the data
        // directory; File.Create overwrites any copy left by an earlier call.
        using var s = typeof(App).Assembly.GetManifestResourceStream($"SolveTia.Resources.Images.Images_report.{name}.png");
        using var f = File.Create(path);
        s.CopyTo(f);
        return path;
    }

    /// <summary>A new product (no serial number yet) plugged in and connected through its card; Dispose disconnects and unplugs it.</summary>
    sealed class NewProduct : IDisposable
    {
        readonly Simulator _sim;
        public NewSensor Sensor => (NewSensor)_sim.Device;

        public NewProduct(string model, string card, double seconds = 3)
        {
            AppFixture.Run("show");
            // Starts the simulator for the model string and zeroes its serial counter, so a later
            // Increment check shows only what this test stored.
            _sim = Simulator.Start(model);
            Sensor.Increment = 0;
            // The environment variable points the app at the simulator's serial device before the
            // card is tapped; the card tap then connects, and the wait lets the connection finish.
            Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", _sim.EnvEntry);
            AppFixture.Run("tap " + card);
            AppFixture.Run("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            // Disconnects on the main thread with at most a 10 s wait while the simulator still
            // runs, then stops it and clears the variable so the next test starts with no device.
            MainThread.InvokeOnMainThreadAsync(Disconnection.Disconnect).Wait(TimeSpan.FromSeconds(10));
            AppFixture.Run("wait 0.5");
            _sim.Stop();
            Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
        }
    }
}
