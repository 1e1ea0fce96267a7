/*
 * Refreshes the parameter screens for a Vallatra Lights sensor. It re-reads the shared summary
 * view model and preselects the Wi-Fi channel picker with the channel the sensor model currently
 * holds. Nothing happens for other sensor families.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Utils.Helpers;

public class ParametersVallatraLightsMainViewModel
{
    public static readonly ParametersVallatraLightsMainViewModel Instance = new ParametersVallatraLightsMainViewModel();

    public void UpdateAll()
    {
        if (SensorsChecker.IsVallatraLights())
        {
            // Computed once and reused by the three branches below that require a newer protocol.
            bool isAboveFirstProtocalVersion = ProtocolVersionComparer.IsAboveFirstProtocolVersion(GlobalSession.Instance.Sensor);

            SensorGlobalVallatraLightsViewModel.Instance.UpdateAll();
            // RSocket is checked first and needs no protocol check. RDetect, RLight and RUsb set
            // the picker only above the first protocol version; otherwise the picker keeps its
            // previous selection.
            if (RSocketModel.Instance != null)
                WifiChannelViewModel.Instance.ChannelWifiSelected = RSocketModel.Instance.ChannelWifi;
            else if(RDetectModel.Instance != null && isAboveFirstProtocalVersion)
                WifiChannelViewModel.Instance.ChannelWifiSelected = RDetectModel.Instance.ChannelWifi;
            else if(RLightModel.Instance != null && isAboveFirstProtocalVersion)
                WifiChannelViewModel.Instance.ChannelWifiSelected = RLightModel.Instance.ChannelWifi;
            else if(RUsbModel.Instance != null && isAboveFirstProtocalVersion)
                WifiChannelViewModel.Instance.ChannelWifiSelected = RUsbModel.Instance.ChannelWifi;
        }
    }
}
