/*
 * Sets up a scrolling parameters screen and shows or hides its five subviews based on which
 * SensorsChecker test matches, whether an advanced or internal license is active, and the protocol
 * version of the matching sensor model. The constructor binds the shared view model, builds the
 * XAML, then lays out for the main page width. AdaptDesign can be called again to reapply
 * visibility and height.
 */
using SolveTia.Appli;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;

public partial class ParametersVallatraLightsMainView : ScrollView
{
    public static readonly ParametersVallatraLightsMainView Instance = new();

    public ParametersVallatraLightsMainView()
    {
        BindingContext = ParametersVallatraLightsMainViewModel.Instance;
        // The named subviews only exist after InitializeComponent, so AdaptDesign must run after
        // it.
        InitializeComponent();
        // When no main page exists yet, layout is skipped until AdaptDesign is called from
        // elsewhere.
        if (Application.Current != null && Application.Current.MainPage != null)
            AdaptDesign(Application.Current.MainPage.Width);

    }
    

    public void AdaptDesign(double width)
    {
        //si l'option avance ou interne est active on affiche la vue de config ssid et du nb de connexion au capteur
        SetViewsVisibility();

        // The comparison is strict: width 2000 gives 1000, width 1900 gives 2000.
        MainLayout.HeightRequest = width > 1900 ? 1000 : 2000;
    }

    private void SetVisibility(bool detectionVisible, bool ssidVisible, bool wifiChannelVisible, bool numberOfConnectionVisible, bool parameterVisible)
    {
        DetectionVallatraLightsView.IsVisible = detectionVisible;
        SsidVallatraLightsView.IsVisible = ssidVisible;
        WifiChannelView.IsVisible = wifiChannelVisible;
        NumberOfConnectionView.IsVisible = numberOfConnectionVisible;
        ParameterVallatraLightsView.IsVisible = parameterVisible;
    }


    public void SetViewsVisibility()
    {
        // Either license tier is enough to unlock the SSID, Wi-Fi channel and connection count
        // views.
        var rLicenseActive = AppSettings.Select().IsAdvancedLicense || AppSettings.Select().IsInternalLicense;
        // If no sensor check matches, every subview keeps its current visibility.
        if (SensorsChecker.IsRDetect())
        {
            SetVisibility(true, rLicenseActive, rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RDetectModel.Instance), rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RDetectModel.Instance), true);
        }
        else if (SensorsChecker.IsRLight())
        {
            SetVisibility(false, rLicenseActive, rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RLightModel.Instance), rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RLightModel.Instance), true);
        }
        else if (SensorsChecker.IsRUsb())
        {
            // The SSID view stays hidden here whatever the license.
            SetVisibility(false, false, rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RUsbModel.Instance), rLicenseActive && ProtocolVersionComparer.IsAboveFirstProtocolVersion(RUsbModel.Instance), true);
        }
        else if (SensorsChecker.IsRSocket())
        {
            // No protocol version check here, so the license alone decides.
            SetVisibility(false, rLicenseActive, rLicenseActive, rLicenseActive, true);
        }
    }
}
