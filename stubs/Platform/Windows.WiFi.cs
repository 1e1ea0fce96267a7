// Stand-in for Windows.Devices.WiFi (WiFiAdapter, WiFiNetworkReport, WiFiAvailableNetwork): one adapter seeing the networks listed in the
// environment variable SOLVETIA_WIFI_NETWORKS, entries separated by `;`, each `[*]ssid:rssi[:freqMHz[:auth[:bssid]]]`:
//   rssi     signal in dBm (e.g. -55);   freqMHz  channel centre frequency in MHz (default 2437);
//   auth     a Windows.Networking.Connectivity.NetworkAuthenticationType name (default RsnaPsk);
//   bssid    access point MAC, last so it may hold colons (default empty);
//   *        marks the network this computer is connected to (see Windows.Networking.cs).
// No variable (or no entry) = no Wi-Fi adapter.
using System.Globalization;
using Windows.Networking.Connectivity;

namespace Windows.Devices.WiFi
{
    public sealed class WiFiAvailableNetwork
    {
        public string Ssid { get; internal init; }
        public string Bssid { get; internal init; }
        public double NetworkRssiInDecibelMilliwatts { get; internal init; }
        public int ChannelCenterFrequencyInKilohertz { get; internal init; }
        public NetworkSecuritySettings SecuritySettings { get; internal init; }
        internal bool Connected { get; init; }

        internal static List<WiFiAvailableNetwork> Listed()
        {
            var list = new List<WiFiAvailableNetwork>();
            foreach (var entry in (Environment.GetEnvironmentVariable("SOLVETIA_WIFI_NETWORKS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var f = entry.Split(':', 5);
                if (f.Length < 2) continue;
                bool connected = f[0].StartsWith('*');
                list.Add(new WiFiAvailableNetwork
                {
                    Ssid = connected ? f[0][1..] : f[0],
                    NetworkRssiInDecibelMilliwatts = double.Parse(f[1], CultureInfo.InvariantCulture),
                    ChannelCenterFrequencyInKilohertz = (f.Length > 2 && f[2] != "" ? int.Parse(f[2], CultureInfo.InvariantCulture) : 2437) * 1000,
                    SecuritySettings = new NetworkSecuritySettings(f.Length > 3 && f[3] != "" ? Enum.Parse<NetworkAuthenticationType>(f[3], true) : NetworkAuthenticationType.RsnaPsk),
                    Bssid = f.Length > 4 ? f[4] : "",
                    Connected = connected,
                });
            }
            return list;
        }
    }

    public sealed class WiFiNetworkReport
    {
        /// <summary>
        /// Timestamp is when this report is built, not when a scan ran.
        /// </summary>
        internal WiFiNetworkReport(IReadOnlyList<WiFiAvailableNetwork> networks) { AvailableNetworks = networks; Timestamp = DateTimeOffset.Now; }
        public IReadOnlyList<WiFiAvailableNetwork> AvailableNetworks { get; }
        public DateTimeOffset Timestamp { get; }
    }

    public sealed class WiFiAdapter
    {
        private WiFiAdapter() { }
        // The networks in sight, as of the last scan (each read of the variable is a scan).
        public WiFiNetworkReport NetworkReport => new(WiFiAvailableNetwork.Listed());

        /// <summary>
        /// Without a listed network this returns no adapter; Windows lists an adapter even with no
        /// network in range.
        /// </summary>
        public static Task<IReadOnlyList<WiFiAdapter>> FindAllAdaptersAsync() => Task.Run(() =>
            (IReadOnlyList<WiFiAdapter>)(WiFiAvailableNetwork.Listed().Count > 0 ? [new WiFiAdapter()] : Array.Empty<WiFiAdapter>()));
    }
}
