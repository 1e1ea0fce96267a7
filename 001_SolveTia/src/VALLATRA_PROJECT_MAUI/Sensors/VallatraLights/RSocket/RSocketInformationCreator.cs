/*
 * Builds the multi-line information text for an Rsocket sensor from RSocketModel.Instance.
 * SetRsocketInformations calls each helper, and each helper stores one labelled line in a static
 * field. All fields are then joined in one fixed template. There is no protocol-version branch
 * here: the Wi-Fi channel and connection count are always printed, matching
 * TrameIdentificationRSocket, which always parses them.
 */
namespace SolveTia.Sensors.VallatraLights.RSocket
{
    public static class RSocketInformationCreator
    {
        /// <summary>
        /// These static fields are shared across calls, and every one of them is refreshed each
        /// time before the template reads it.
        /// </summary>
        private static string _sensorName;
        private static string _separator;
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _ssidRegistered;
        private static string _wifiChannel;
        private static string _numberOfConnection;

        private static void GetRsocketHeader()
        {
            _sensorName = RSocketModel.Instance.Name;
            _separator = @"------------------------------------------------------------------------------------------";
        }

        private static void GetRlightGlobalInformations()
        {
            _firmware = Resources.Strings.AppRes.firmware + " : " + RSocketModel.Instance.Firmware;
            _macAddress = Resources.Strings.AppRes.adress_mac + " : " + RSocketModel.Instance.MacAddress;
            // The status comes from the session's current sensor. A null sensor shows the
            // not-valid text.
            _statut = Resources.Strings.AppRes.status + " : " + (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid);
        }

        private static void GetRsocketSsidInformations()
        {
            _ssidRegistered = Resources.Strings.AppRes.InformationView_DataTitle_RegisteredSsid +
                              RSocketModel.Instance.SSID;
        }

        private static void GetRSocketWifiChannelInformations()
        {
            _wifiChannel =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_WifiChannel + " : " + RSocketModel.Instance.ChannelWifi;
        }
        private static void GetRSocketNumberOfConnectionInformations()
        {
            _numberOfConnection =
                 Resources.Strings.AppRes.SensorGlobalViewVallatraLights_NumberOfConnection + " : " + RSocketModel.Instance.NumberOfConnection;
        }

        /// <summary>
        /// The helpers must all run before the return, since the template reads every field.
        /// </summary>
        public static string SetRsocketInformations()
        {
            GetRsocketHeader();
            GetRlightGlobalInformations();
            GetRsocketSsidInformations();
            GetRSocketWifiChannelInformations();
            GetRSocketNumberOfConnectionInformations();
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
    }
}
