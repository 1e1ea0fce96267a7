namespace SolveTia.Tests;

public class ConnectionTests
{
    [Fact]
    public void VallatraOp_card_connects_identifies_and_opens_its_parameter_page()
    {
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
        Environment.SetEnvironmentVariable("SOLVETIA_SERIAL_DEVICES", null);
        var printed = AppFixture.Run("tap VallatraCRN");
        Assert.Contains("Aucun VallatraCRN détecté", printed);
        AppFixture.Run("tap Valider");
    }
}
