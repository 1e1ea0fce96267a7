/*
 * Builds the MAUI application host for App. It registers the Syncfusion core controls and the
 * Community Toolkit, and adds the four font files under aliases that can be used as font family
 * names. The built app is what each platform entry point runs.
 */
using CommunityToolkit.Maui;
using Syncfusion.Maui.Core.Hosting;

namespace SolveTia;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureSyncfusionCore()
            .UseMauiCommunityToolkit()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Lato-Regular.ttf", "Lato-Regular");
                fonts.AddFont("TitilliumWeb-Regular.ttf", "TitilliumWeb-Regular");
                fonts.AddFont("TitilliumWeb-Bold.ttf", "TitilliumWeb-Bold");
                fonts.AddFont("Roboto-Regular.ttf", "Roboto-Regular");
            });

        return builder.Build();
    }
}
