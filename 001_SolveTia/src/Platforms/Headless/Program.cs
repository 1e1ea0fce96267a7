using System.Globalization;
using Microsoft.Maui.Controls.Headless;

namespace SolveTia.Platforms.Headless;

/// <summary>
/// Tête de plateforme headless : passe l'application à l'hôte sans rendu (comme Platforms/Windows le fait pour WinUI)
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Windows donne toujours une culture à l'application ; sans LANG, Linux n'en donne aucune
        if (string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name))
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fr-FR");
        }
        return HeadlessHost.Run(MauiProgram.CreateMauiApp);
    }
}
