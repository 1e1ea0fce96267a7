using SolveTia.Appli;
using SolveTia.Resources.Strings;

namespace SolveTia.ViewModels;

/// <summary>
/// ViewModel du menu latéral de la MainPage
/// </summary>
public class FlyoutViewModel : BaseViewModel
{
    public static FlyoutViewModel Instance { get; } = new();

    /// <summary>
    /// Niveau de licence SolveTia affiché dans le menu
    /// </summary>
    public string LicenceText { get => GetValue<string>(); set => SetValue(value); }

    public void GoConnectionPage()
    {
        MainPage.GetInstance().GoConnectionPage(null, null);
    }

    public void SetLicenceSolveTia()
    {
        var settings = AppSettings.Select();
        LicenceText = settings.IsInternalLicense ? AppRes.licence_internal
            : settings.IsAdvancedLicense ? AppRes.licence_advanced
            : AppRes.licence_standard;
    }

    public void SetButtonsAccordingSensor()
    {
        MainPage.GetInstance().SetButtonsAccordingSensor();
    }
}
