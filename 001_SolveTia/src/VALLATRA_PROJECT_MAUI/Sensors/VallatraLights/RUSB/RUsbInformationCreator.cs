/*
 * Builds the multi-line information text for an Rusb sensor from RUsbModel.Instance.
 * SetRusbInformations fills the static line fields through the Get helpers, then chooses a
 * template. There is no SSID line. The Wi-Fi channel and connection count are filled and printed
 * only above the first protocol version, mirroring the two layouts of TrameIdentificationUsb.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.VallatraLights.RUSB
{
    internal static class RUsbInformationCreator
    {
        /// <summary>
        /// These static fields persist between calls. The channel and connection fields are
        /// refreshed only in the newer-protocol branch, which is the only branch that prints them.
        /// </summary>
        private static string _sensorName;
        private static string _separator;
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _wifiChannel;
        private static string _numberOfConnection;

        private static void GetRusbHeader()
        {
            _sensorName = RUsbModel.Instance.Name;
            _separator = @"------------------------------------------------------------------------------------------";
        }

        private static void GetRusbGlobalInformations()
        {
            _firmware = Resources.Strings.AppRes.firmware + " : " + RUsbModel.Instance.Firmware;
            _macAddress = Resources.Strings.AppRes.adress_mac + " : " + RUsbModel.Instance.MacAddress;
            // The status comes from the session's current sensor, not from RUsbModel.Instance. A
            // null sensor gives the not-valid text.
            _statut = Resources.Strings.AppRes.status + " : " + (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid);
        }

        private static void GetRUsbWifiChannelInformations()
        {
            _wifiChannel =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_WifiChannel + " : " + RUsbModel.Instance.ChannelWifi;
        }
        private static void GetRUsbNumberOfConnectionInformations()
        {
            _numberOfConnection =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_NumberOfConnection + " : " + RUsbModel.Instance.NumberOfConnection;
        }

        /// <summary>
        /// Header and global helpers run first because both templates use their fields.
        /// </summary>
        public static string SetRusbInformations()
        {
            GetRusbHeader();
            GetRusbGlobalInformations();

            // Newer protocol: the channel and connection count lines are appended directly after
            // the status line.
            if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(RUsbModel.Instance))
            {
                GetRUsbWifiChannelInformations();
                GetRUsbNumberOfConnectionInformations();

                return
                    $@"{_sensorName}
{_separator}
{_firmware}
{_macAddress}
{_statut}
{_wifiChannel}
{_numberOfConnection}";
            }
            // Older-protocol text: the name, separator, firmware, MAC address and status only.
            return
                $@"{_sensorName}
{_separator}
{_firmware}
{_macAddress}
{_statut}";
        }
    }
}
