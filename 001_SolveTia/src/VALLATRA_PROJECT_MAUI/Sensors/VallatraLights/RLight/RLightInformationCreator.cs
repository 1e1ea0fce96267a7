/*
 * Builds the multi-line information text for an Rlight sensor from RLightModel.Instance.
 * SetRlightInformations fills the static line fields through the Get helpers, then picks one of
 * two templates. The Wi-Fi channel and connection-count lines are filled and shown only for
 * sensors above the first protocol version, matching what TrameIdentificationRLight parses. Unlike
 * Rdetect, there is no variant or detection-limit line.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.VallatraLights.RLight
{
    internal static class RLightInformationCreator
    {
        /// <summary>
        /// These static fields keep their values between calls. Only the fields that the chosen
        /// template prints are refreshed on each call.
        /// </summary>
        private static string _sensorName;
        private static string _separator;
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _wifiChannel;
        private static string _numberOfConnection;
        private static string _ssidRegistered;

        private static void GetRlightHeader()
        {
            _sensorName = RLightModel.Instance.Name;
            _separator = @"------------------------------------------------------------------------------------------";
        }

        private static void GetRlightGlobalInformations()
        {
            _firmware = Resources.Strings.AppRes.firmware + " : " + RLightModel.Instance.Firmware;
            _macAddress = Resources.Strings.AppRes.adress_mac + " : " + RLightModel.Instance.MacAddress;
            // The status is read from the session's current sensor. A null sensor, or any status
            // other than STATUT_OK, shows the not-valid text.
            _statut = Resources.Strings.AppRes.status + " : " + (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid);
        }

        private static void GetlightWifiChannelInformations()
        {
            _wifiChannel =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_WifiChannel + " : " + RLightModel.Instance.ChannelWifi;
        }
        private static void GetRlightNumberOfConnectionInformations()
        {
            _numberOfConnection =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_NumberOfConnection + " : " + RLightModel.Instance.NumberOfConnection;
        }

        private static void GetRlightSsidInformations()
        {
            // The localized title is joined directly to the SSID, with no " : " between them.
            _ssidRegistered = Resources.Strings.AppRes.InformationView_DataTitle_RegisteredSsid +
                              RLightModel.Instance.SSID;
        }

        /// <summary>
        /// The header, global and SSID helpers must run before either template is built, because
        /// both templates read their fields.
        /// </summary>
        public static string SetRlightInformations()
        {
            GetRlightHeader();
            GetRlightGlobalInformations();
            GetRlightSsidInformations();

            // The newer protocol appends the channel and connection count after the SSID line.
            if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(RLightModel.Instance))
            {
                GetlightWifiChannelInformations();
                GetRlightNumberOfConnectionInformations();

                return
                     $@"{_sensorName}
{_separator}
{_firmware}
{_macAddress}
{_statut}

{_ssidRegistered}
{_wifiChannel}
{_numberOfConnection}";
            }
            // Older-protocol text: everything up to the SSID line.
            return
                 $@"{_sensorName}
{_separator}
{_firmware}
{_macAddress}
{_statut}

{_ssidRegistered}";
        }
    }
}
