/*
 * Builds the multi-line text summary shown for an Rdetect sensor from the shared
 * RDetectModel.Instance. The public SetRdetectInformations runs the private Get helpers in a fixed
 * order. Each helper writes one labelled line into a static field, and the result is one of two
 * interpolated templates built from those fields. The Wi-Fi channel and connection-count lines are
 * filled and printed only when IsAboveFirstProtocolVersion says the sensor uses the newer
 * protocol. RDetectModel.Instance must be set before the call.
 */
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;

namespace SolveTia.Sensors.VallatraLights.RDetect
{
    internal static class RDetectInformationCreator
    {
        /// <summary>
        /// Static scratch fields shared by the helpers and the final template. They keep their
        /// values between calls, so each call must refresh every field it prints.
        /// </summary>
        private static string _sensorName;
        private static string _variant;
        private static string _separator;
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _detectionLimit;
        private static string _ssidRegistered;
        private static string _wifiChannel;
        private static string _numberOfConnection;

        /// <summary>
        /// Sets the first block: the sensor name, a variant line and a fixed separator.
        /// </summary>
        private static void GetRdetectHeader()
        {
            _sensorName = RDetectModel.Instance.Name;
            // Variant 0 prints an empty line. Variant 1 prints "ARU". Any other non-zero value
            // prints the localized remote-plug label.
            if (RDetectModel.Instance.Variant != 0)
            {
                _variant = RDetectModel.Instance.Variant == 1 ? "ARU" : AppRes.InformationView_Information_AruRemotePlug;
            }
            else
            {
                _variant = "";
            }
            _separator =@"------------------------------------------------------------------------------------------";
        }

        private static void GetRdetectGlobalInformations()
        {
            _firmware = Resources.Strings.AppRes.firmware + " : " + RDetectModel.Instance.Firmware;
            _macAddress = Resources.Strings.AppRes.adress_mac + " : " + RDetectModel.Instance.MacAddress;
            // The status comes from GlobalSession.Instance.Sensor, not from RDetectModel.Instance.
            // When no sensor is in the session, or its status is not STATUT_OK, the line shows the
            // not-valid text.
            _statut = Resources.Strings.AppRes.status + " : " +
                      (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid);
        }

        /// <summary>
        /// The threshold is printed as the raw DetectionLimit integer followed by the localized cps
        /// unit.
        /// </summary>
        private static void GetRdetectDetectionThreshold()
        {
            _detectionLimit = Resources.Strings.AppRes.detection_limit + " : " +
                              RDetectModel.Instance.DetectionLimit + " " + Resources.Strings.AppRes.cps;
        }

        private static void GetRdetectSsidInformations()
        {
            _ssidRegistered = Resources.Strings.AppRes.InformationView_DataTitle_RegisteredSsid +
                              RDetectModel.Instance.SSID;
        }

        private static void GetRDetectWifiChannelInformations()
        {
            _wifiChannel =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_WifiChannel + " : " + RDetectModel.Instance.ChannelWifi;
        }

        private static void GetRDetectNumberOfConnectionInformations()
        {
            _numberOfConnection =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_NumberOfConnection + " : " + RDetectModel.Instance.NumberOfConnection;
        }

        /// <summary>
        /// Order matters: every field must be set before the matching template is interpolated.
        /// Otherwise stale text from a previous call, or null, would appear.
        /// </summary>
        public static string SetRdetectInformations()
        {
            GetRdetectHeader();
            GetRdetectGlobalInformations();
            GetRdetectDetectionThreshold();
            GetRdetectSsidInformations();
            // The newer protocol adds two lines after the SSID, which TrameIdentificationRDetect
            // parses only for that protocol.
            if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(RDetectModel.Instance))
            {
                GetRDetectWifiChannelInformations();
                GetRDetectNumberOfConnectionInformations();

                return
                     $@"{_sensorName}
{_variant}
{_separator}
{_firmware}
{_macAddress}
{_statut}

{_detectionLimit} 

{_ssidRegistered}
{_wifiChannel}
{_numberOfConnection}";
            }
            // Older-protocol layout: the same text without the Wi-Fi channel and connection-count
            // lines.
            return
                 $@"{_sensorName}
{_variant}
{_separator}
{_firmware}
{_macAddress}
{_statut}

{_detectionLimit} 

{_ssidRegistered}";
        }
    }
}
