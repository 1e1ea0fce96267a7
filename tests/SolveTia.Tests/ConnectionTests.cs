/*
 * Checks that sensor cards connect, identify and disconnect, driving the host by text commands and
 * reading its "show" output. SensorSession connects a simulated model through its card and
 * disconnects on dispose. Each path ends by checking that the connection view is back and the
 * parameter button is printed disabled.
 */
namespace SolveTia.Tests;

public class ConnectionTests
{
    [Fact]
    public void VallatraOp_card_connects_identifies_and_opens_its_parameter_page()
    {
        // Leaving the using block disconnects, so the second "show" sees the card list again.
        using (var session = SensorSession.Connect("op", "VallatraOp"))
        {
            var screen = AppFixture.Run("show");
            Assert.Contains("ParameterVallatraOpMainView", screen);
            Assert.Contains("VallatraOp n° 0500-001205", screen);
            Assert.DoesNotMatch("#ParameterButton .*\\[disabled\\]", screen);
        }

        var after = AppFixture.Run("show");
        Assert.Contains("ConnectionView", after);
        Assert.Matches("#ParameterButton .*\\[disabled\\]", after);
    }

    [Fact]
    public void A_card_tapped_with_no_sensor_plugged_shows_the_no_sensor_dialog()
    {
        // With the variable cleared no simulated port is offered, so the card tap finds no sensor.
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
        var printed = AppFixture.Run("tap VallatraCRN");
        Assert.Contains("Aucun VallatraCRN détecté", printed);
        // Closing the dialog leaves the host ready for the next test.
        AppFixture.Run("tap Valider");
    }

    [Theory]
    [InlineData("box-old", "VallatraBox (GM)", 4, "ParametersVallatraBoxOldMainView", "VallatraBox (10K) 0A-17", "1.2.9")]
    [InlineData("stick", "VallatraStick", 8, "ParametersVallatraStickMainView", "VallatraStick (1K) B2-C3", "2.1.0")]
    public void An_old_sensor_card_connects_and_opens_its_parameter_page(string model, string card, double seconds, string page, string name, string version)
    {
        // Old models need a longer wait after the card tap, 4 s and 8 s here.
        using var session = SensorSession.Connect(model, card, seconds);
        var screen = AppFixture.Run("show");
        Assert.Contains(page, screen);
        Assert.Contains($"SensorNameLabel \"{name}\"", screen);
        Assert.Contains($"\"{version}\"", screen);
        Assert.DoesNotMatch("#ParameterButton .*\\[disabled\\]", screen);
    }

    [Theory]
    [InlineData("crn", "VallatraCRN", 3)]
    [InlineData("rsocket", "VallatraLights", 3)]
    [InlineData("box-old", "VallatraBox (GM)", 4)]
    [InlineData("rdetect", "VallatraLights", 3, "CalibrationButton")]
    public void The_disconnect_button_returns_to_the_cards_with_the_side_bar_disabled(string model, string card, double seconds, string page = null)
    {
        using var session = SensorSession.Connect(model, card, seconds);
        // In the rdetect case the test moves to another page first, so the disconnect button is
        // also exercised from there.
        if (page != null) AppFixture.Run("tap " + page);
        Assert.DoesNotContain("ConnectionView", AppFixture.Run("show"));

        AppFixture.Run("tap Déconnecter");
        // The 1 s wait lets the disconnection bring back the card view before it is read.
        var screen = AppFixture.Run("wait 1") + AppFixture.Run("show");
        Assert.Contains("ConnectionView", screen);
        Assert.Matches("#ParameterButton .*\\[disabled\\]", screen);
    }

    [Theory]
    [InlineData("box", "VallatraBox 2", 3)]
    [InlineData("box-old", "VallatraBox (GM)", 4)]
    [InlineData("stick", "VallatraStick", 8)]
    public void Pulling_the_cable_disconnects_the_app(string model, string card, double seconds)
    {
        using var session = SensorSession.Connect(model, card, seconds);
        Assert.DoesNotContain("ConnectionView", AppFixture.Run("show"));

        // Stopping the simulator acts as a pulled cable; the app must notice it within the 5 s
        // wait.
        session.Sim.Stop();
        var screen = AppFixture.Run("wait 5") + AppFixture.Run("show");
        Assert.Contains("ConnectionView", screen);
        Assert.Matches("#ParameterButton .*\\[disabled\\]", screen);
    }
}
