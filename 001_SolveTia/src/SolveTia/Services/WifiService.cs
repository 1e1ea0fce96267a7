/*
 * Static helpers that read Windows Wi-Fi state: the networks reported by the first Wi-Fi adapter,
 * and the SSID and authentication type of the current internet connection profile.
 */
using Windows.Devices.WiFi;
using Windows.Networking.Connectivity;

namespace SolveTia.Services
{
    public static class WifiService
    {
        public static async Task<List<WiFiAvailableNetwork>> GetListOfAvailableWifis()
        {
            var result = await WiFiAdapter.FindAllAdaptersAsync();
            var adapter = result.FirstOrDefault();
            // Returns an empty list, not null, when there is no adapter.
            return adapter != null ? adapter.NetworkReport.AvailableNetworks.ToList() : new List<WiFiAvailableNetwork>();
        }

        public static string GetConnectedNetwork()
        {
            var provider = NetworkInformation.GetInternetConnectionProfile();
            // Null when there is no internet profile or the profile is not a WLAN one.
            return provider != null && provider.IsWlanConnectionProfile ? provider.WlanConnectionProfileDetails?.GetConnectedSsid() : null;
        }

        public static string GetConnectedNetworkAuthenticationType()
        {
            var provider = NetworkInformation.GetInternetConnectionProfile();
            // An empty string when there is no internet profile.
            return provider != null ? provider.NetworkSecuritySettings.NetworkAuthenticationType.ToString() : "";
        }
    }
}
