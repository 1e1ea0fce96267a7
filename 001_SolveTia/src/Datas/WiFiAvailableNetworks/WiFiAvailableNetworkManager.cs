/*
 * Checks which frequencies the access points of one SSID use. Scan results are filtered to the
 * connected SSID, and their channel frequencies are then tested against inclusive MHz ranges.
 */
using SolveTia.Services;
using Windows.Devices.WiFi;

namespace SolveTia.Datas.WiFiAvailableNetworks
{
	public static class WiFiAvailableNetworkManager
	{
		public static List<WiFiAvailableNetwork> GetListOfSameSsiddConnected()
		{
			// Blocks the caller until the asynchronous scan finishes.
			List<WiFiAvailableNetwork> result = Task.Run(WifiService.GetListOfAvailableWifis).Result;
			result = result.Where(n => n.Ssid == WifiService.GetConnectedNetwork()).ToList();
			return result;
		}

		private static bool ContainsOnlyFrequencies(List<WiFiAvailableNetwork> listOfSsid, Func<int, bool> predicate)
		{
			// The list must not be empty, since First throws otherwise; only entries sharing the
			// first SSID count, and each frequency is rounded from kHz to MHz, e.g. 2412000
			// becomes 2412.
			var l = listOfSsid.Where(wifi => wifi.Ssid == listOfSsid.First().Ssid)
				.Select(x => (int)Math.Round(x.ChannelCenterFrequencyInKilohertz / 1000.0))
				.Distinct()
				.ToList();
			return l.AsEnumerable().All(predicate);
		}
		/**
		 * @return true if all connectable router are on good frequency
		 */
		public static bool ContainsGoodFrequence(List<WiFiAvailableNetwork> listOfSsid, List<Tuple<int, int>> listOfFrequencies)
		{
			// With one range (2400, 2500) and frequencies 2412 and 5180, both this method and
			// ContainsBadFrequence return false.
			return ContainsOnlyFrequencies(listOfSsid, e => listOfFrequencies.Exists(f => e >= f.Item1 && e <= f.Item2));
		}
		/**
		 * @return true if all connectable router are on wrong frequency
		 */
		public static bool ContainsBadFrequence(List<WiFiAvailableNetwork> listOfSsid, List<Tuple<int, int>> listOfFrequencies)
		{
			return ContainsOnlyFrequencies(listOfSsid, e => !listOfFrequencies.Exists(f => e >= f.Item1 && e <= f.Item2));
		}
	}
}
