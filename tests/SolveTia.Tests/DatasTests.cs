/*
 * Connects a simulated VallatraBox 2, opens Calibration and checks that the count rate, the dose
 * rate derived from it and the serial number all appear on the screen that is read after a 1.5 s
 * wait.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using SolveTia.Sensors.VallatraBox;

namespace SolveTia.Tests;

public class DatasTests
{
    [Fact]
    public void The_Datas_block_of_Calibration_shows_the_streamed_readings()
    {
        using var session = SensorSession.Connect("box", "VallatraBox 2");
        AppFixture.Run("tap Calibration");
        var screen = AppFixture.Run("wait 1.5") + AppFixture.Run("show");

        var cps = Regex.Match(screen, "#CountRateLabel \"(\\d+),00 cps\"");
        Assert.True(cps.Success, screen);
        // the simulator's dose rate is cps × 0.01 µSv/h (factor 1): both read from the same data frame
        var rate = (int.Parse(cps.Groups[1].Value) * 0.01).ToString("0.00", new CultureInfo("fr-FR"));
        Assert.Contains($"#DatasTextLabel \"{rate} µSv/h\"", screen);
        Assert.Contains("SensorNameLabel \"VallatraBox n° 0310-001203\"", screen);
    }
}
