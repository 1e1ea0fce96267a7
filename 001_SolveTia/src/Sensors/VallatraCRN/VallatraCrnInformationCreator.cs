/*
 * Builds a multi-line text summary of VallatraCrnModel.Instance. Helper methods fill static string
 * fields with labelled values, and GetVallatraCrnInformations calls them in a fixed order before
 * joining the sections with separator lines. The fields are static and overwritten on every call,
 * so the output only shows the values written during that call. The validity status is read from
 * GlobalSession.Instance.Sensor, not from the CRN model.
 */
using SolveTia.Resources.Strings;

namespace SolveTia.Sensors.VallatraCRN
{
    public class VallatraCrnInformationCreator
    {
        /// <summary>
        /// Dashed line placed between the sections of the summary.
        /// </summary>
        private static readonly string Separator = "------------------------------------------------------------------------------------------";
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _doseRateCalibrationFactor;
        private static string _conformityDate;
        private static string _factorBackgroundNoise;
        private static string _factorBackgroundNoiseDate;
        private static string _echantillonnage;
        private static string _webServerDomain;
        private static string _restitutionDatasTime;
        private static string _ntpOptionnal;
        private static string _ssidRegistered;
        /// <summary>
        /// Each field holds one labelled line and is rebuilt on every call.
        /// </summary>
        private static string _listOfWifi;


        private static void GetVallatraCrnGlobalInformations()
        {
            _macAddress = AppRes.adress_mac + " : " + VallatraCrnModel.Instance.MacAddress;
            _firmware = AppRes.firmware + " : " + VallatraCrnModel.Instance.Firmware;
            // Shows no_valid when the session sensor is missing or its status is not OK.
            _statut = AppRes.status + " : " + (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid);
        }

        private static void GetVallatraCrnCalibrationFactor()
        {
            // Unlike the VallatraBox summary, each label here is joined with " : ".
            _doseRateCalibrationFactor = AppRes.facteur_calibration + " : " +
                                         VallatraCrnModel.Instance.CalibrationFactor;
            _conformityDate = AppRes.conformity_date + " : " +
                              VallatraCrnModel.Instance.ConformityDate;
        }

        private static void GetVallatraCrnBackgroundNoise()
        {
            _factorBackgroundNoise = AppRes.facteur_bruit_de_fond + " : " +
                                     VallatraCrnModel.Instance.BackgroundNoiseFactor;
            // The date text is shown as parsed, "-" included, when the frame had no usable
            // timestamp.
            _factorBackgroundNoiseDate = AppRes.date_facteur_bruit_de_fond + " : " +
                                         VallatraCrnModel.Instance.BackgroundNoiseFactorDate;
            // The sampling period goes through TimeToMaxUnitConverter, which picks a display unit.
            _echantillonnage = AppRes.echantillonnage_period_background_noise + " : " +
                               Utils.Converters.UnitsConverters.TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraCrnModel.Instance.EchantillonnageBackgroundNoisePeriod);
        }

        private static void GetVallatraCrnAppairInformations()
        {
            _webServerDomain = AppRes.PairingInformationsVallatraBoxView_WebServerDomain + " : " +
                               VallatraCrnModel.Instance.WebUrl;
            // RestitutionDatas also goes through the time converter.
            _restitutionDatasTime = AppRes.Restitution_Datas_Time + " : " +
                                    Utils.Converters.UnitsConverters.TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraCrnModel.Instance.RestitutionDatas);
            _ntpOptionnal = AppRes.NTP_Optional + " : " + VallatraCrnModel.Instance.OptionalNtp;
        }

        private static void GetVallatraCrnSsidInformations()
        {
            // Cleared first so that SSIDs from an earlier call do not pile up in the static field.
            _listOfWifi = "";
            _ssidRegistered = AppRes.registered_ssids;
            // Adds each SSID as a new line indented by ten spaces.
            VallatraCrnModel.Instance.ListOfWifis.ForEach(network => _listOfWifi += "\n          " + network);
        }

        /// <summary>
        /// All five fill methods must run before the string is assembled.
        /// </summary>
        public static string GetVallatraCrnInformations()
        {
            GetVallatraCrnGlobalInformations();
            GetVallatraCrnCalibrationFactor();
            GetVallatraCrnBackgroundNoise();
            GetVallatraCrnAppairInformations();
            GetVallatraCrnSsidInformations();

            return $"{VallatraCrnModel.Instance.Name}\n{Separator} " +
                   $"\n{_macAddress} \n{_firmware} \n{_statut} " +
                   $"\n{Separator} " +
                   $" \n{_doseRateCalibrationFactor} \n{_conformityDate} " +
                   $"\n{Separator} " +
                   $"\n\n{_factorBackgroundNoise} \n{_factorBackgroundNoiseDate} \n{_echantillonnage}\n{Separator} " +
                   $"\n \n{_webServerDomain} \n{_restitutionDatasTime} \n{_ntpOptionnal}\n{Separator} " +
                   $"\n{_ssidRegistered} {_listOfWifi}";
        }
    }
}
