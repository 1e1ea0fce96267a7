using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Maui.Layouts;
using SolveTia.Components.Cards.DatasCards;
using SolveTia.Sensors.VallatraBox;

namespace SolveTia.Tests;

public class DatasTests
{
    [Fact]
    public async Task The_Datas_block_of_Calibration_shows_the_streamed_readings()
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

        // a width given to the count rate card after it is built still reaches its value's label
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            var card = new CountRateDatasCard { DatasWidth = new FlexBasis(0.4f, true) };
            Assert.Equal(new FlexBasis(0.4f, true), FlexLayout.GetBasis(card.FindByName<Label>("CountRateLabel")));
        });
    }
}
