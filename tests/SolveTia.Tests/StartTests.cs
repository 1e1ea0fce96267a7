/*
 * Checks that the app's first screen is MainPage, showing the connection view with the VallatraOp
 * card and a disabled side bar Parameter button.
 */
namespace SolveTia.Tests;

public class StartTests
{
    [Fact]
    public void App_starts_on_MainPage_with_the_connection_cards_and_a_disabled_side_bar()
    {
        var screen = AppFixture.Run("show");

        Assert.Contains("MainPage", screen);
        Assert.Contains("ConnectionView", screen);
        Assert.Contains("VallatraOpConnectCard", screen);
        Assert.Matches("SideBarButton #ParameterButton .*\\[disabled\\]", screen);
    }
}
