// Stand-in for Windows.Networking.Connectivity (NetworkInformation.GetInternetConnectionProfile, ConnectionProfile, WLAN details,
// NetworkSecuritySettings, NetworkAuthenticationType): when SOLVETIA_WIFI_NETWORKS marks a network with `*` (see Windows.WiFi.cs)
// the computer is on that Wi-Fi network; otherwise the profile is the first operational non-loopback interface of
// System.Net.NetworkInformation (none = null), a wireless one reporting no SSID, any other with authentication None.
using System.Net.NetworkInformation;
using Windows.Devices.WiFi;

namespace Windows.Networking.Connectivity
{
    // Names as the app reads them (it also compares Wpa2PSK and Wpa2NextGenerationEnterprise).
    public enum NetworkAuthenticationType
    {
        None = 0, Unknown = 1, Open80211 = 2, SharedKey80211 = 3, Wpa = 4, WpaPsk = 5, WpaNone = 6, Rsna = 7, RsnaPsk = 8, Ihv = 9,
        Wpa3 = 10, Wpa3Sae = 11, Owe = 12, Wpa3Enterprise = 13, Wpa2PSK = 14, Wpa2NextGenerationEnterprise = 15,
    }

    public sealed class NetworkSecuritySettings
    {
        internal NetworkSecuritySettings(NetworkAuthenticationType type) { NetworkAuthenticationType = type; }
        public NetworkAuthenticationType NetworkAuthenticationType { get; }
    }

    public sealed class WlanConnectionProfileDetails
    {
        private readonly string _ssid;
        internal WlanConnectionProfileDetails(string ssid) { _ssid = ssid; }
        public string GetConnectedSsid() => _ssid;
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile(string name, bool wlan, string ssid, NetworkAuthenticationType auth)
        {
            ProfileName = name;
            IsWlanConnectionProfile = wlan;
            WlanConnectionProfileDetails = wlan ? new WlanConnectionProfileDetails(ssid) : null;
            NetworkSecuritySettings = new NetworkSecuritySettings(auth);
        }
        public string ProfileName { get; }
        public bool IsWlanConnectionProfile { get; }
        public WlanConnectionProfileDetails WlanConnectionProfileDetails { get; }
        public NetworkSecuritySettings NetworkSecuritySettings { get; }
    }

    public static class NetworkInformation
    {
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            var wifi = WiFiAvailableNetwork.Listed().FirstOrDefault(n => n.Connected);
            if (wifi != null) return new ConnectionProfile(wifi.Ssid, true, wifi.Ssid, wifi.SecuritySettings.NetworkAuthenticationType);
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .OrderByDescending(n => n.GetIPProperties().GatewayAddresses.Count > 0)
                .FirstOrDefault();
            if (nic == null) return null;
            bool wlan = nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211;
            // A Wi-Fi interface found this way reports a null SSID and Unknown authentication,
            // where Windows gives the connected network's SSID and security type.
            return new ConnectionProfile(nic.Name, wlan, null, wlan ? NetworkAuthenticationType.Unknown : NetworkAuthenticationType.None);
        }
    }
}
