using SolveTia.Resources.Strings;
using SolveTia.Utils;
using System.Globalization;
using SolveTia.Utils.Converters.UnitsConverters;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;

namespace SolveTia.Sensors.Old.VallatraBoxOld
{
    /// <summary>
    /// Class qui centralise les informations du Capteur Vallatra Box ancienne génération pour fabriquer un rapport / compte rendu
    /// </summary>
    public class VallatraBoxOldInformationCreator
    {
        /// <summary>
        /// Static fields that each SetVallatraBoxInformations call rewrites, so they hold the state
        /// read during the last call.
        /// </summary>
        private static string _sensorName;
        private static string _separator;
        private static string _firmware;
        private static string _macAddress;
        private static string _calibrationDate;
        private static string _doseRateCalibrationFactor;
        private static string _doseRateHp10Level1;
        private static string _doseRateHp10Level2;
        private static string _cumulativeDoseThreshold;
        private static string _webapp;

        private static string _ssidRegistered;
        private static string _listOfWifi;

        /// <summary>
        /// Récupère et set les informations en-tête du capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxHeader()
        {
            _sensorName = VallatraBoxOldModel.Instance.SensorName;
            _separator = "------------------------------------------------------------------------------------------";
        }

        /// <summary>
        /// Récupère et set les informations globales du capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxGlobalInformations()
        {
            _firmware = AppRes.firmware + " : " + VallatraBoxOldModel.Instance.SensorVersion;
            // Firmware and MAC come from the box singleton, while the calibration date below is
            // read from the session sensor.
            _macAddress = AppRes.adress_mac + " : " + VallatraBoxOldModel.Instance.MacAdress;
            _calibrationDate = AppRes.calibration_date + " : ";
            // Exact match on "fr-FR" only. That culture gets its short date format; every other
            // culture, including other French ones, gets fixed MM/dd/yyyy. A zero date prints
            // AppRes.nothing.
            if (CultureInfo.CurrentCulture.ToString() == "fr-FR")
                _calibrationDate += GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToShortDateString();
            else
                _calibrationDate += GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// Récupère et set les informations du facteur de calibration du Capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxCalibrationFactor()
        {
            // The factor is appended directly after the label text and formatted with the current
            // culture.
            _doseRateCalibrationFactor = AppRes.dose_rate_calibration_factor + VallatraBoxOldModel.Instance.BOldSettings.Factor;
        }

        /// <summary>
        /// Récupère et set les informations du seuil de dose du capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxThreshold()
        {
            // Converts the dose duration to text in its largest unit, which is placed after
            // AppRes.sur in the threshold line.
            string unittime = TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxOldModel.Instance.BOldSettings.DoseDuration);
            _doseRateHp10Level1 = AppRes.dose_rate_hp_level1 + VallatraBoxOldModel.Instance.BOldSettings.TH1 + " µSv/h";
            _doseRateHp10Level2 = AppRes.dose_rate_hp_level2 + VallatraBoxOldModel.Instance.BOldSettings.TH2 + " µSv/h";
            // A threshold of exactly zero is displayed as 0.0001 instead of 0.
            double doseth = VallatraBoxOldModel.Instance.BOldSettings.DoseTh == 0 ? 0.0001 : VallatraBoxOldModel.Instance.BOldSettings.DoseTh;
            _cumulativeDoseThreshold = AppRes.cumulative_dose_threshold + " " + doseth + " µSv " + AppRes.sur + unittime;
        }

        /// <summary>
        /// Récupère et set les informations de la WebApp du capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxWebApp()
        {
            // A null or empty WebApp is shown as "-".
            _webapp = string.IsNullOrEmpty(VallatraBoxOldModel.Instance.BOldSettings.WebApp) ? "-" : VallatraBoxOldModel.Instance.BOldSettings.WebApp;
        }

        /// <summary>
        /// Récupère et set les informations des cryptographies et des SSID du capteur Vallatra Box ancienne génération
        /// </summary>
        private static void GetVallatraBoxCryptoAndSsidInformations()
        {
            // Cleared first because the field is static. Without this, each report would repeat
            // the networks from earlier reports.
            _listOfWifi = "";
            _ssidRegistered = AppRes.registered_ssids;
            // LWifiNetwork must be non-null. Each network is printed through its ToString on its
            // own line, indented by ten spaces.
            VallatraBoxOldModel.Instance.BOldSettings.LWifiNetwork.ForEach(network =>
            {
                _listOfWifi += "\n          " + network;
            });
        }
        /// <summary>
        /// Créé les informations du capteur Vallatra Box ancienne génération sous forme d'une string
        /// </summary>
        /// <returns>Les informations du capteur Vallatra Box ancienne génération sous forme d'une string</returns>
        public static string SetVallatraBoxInformations()
        {
            // Every getter must run before the string is built, or stale values from a previous
            // report are used. Their relative order does not matter because each one sets only its
            // own fields.
            GetVallatraBoxHeader();
            GetVallatraBoxGlobalInformations();
            GetVallatraBoxCalibrationFactor();
            GetVallatraBoxThreshold();
            GetVallatraBoxCryptoAndSsidInformations();
            GetVallatraBoxWebApp();
            return $"{_sensorName}\n{_separator} \n{_firmware}\n{_macAddress}\n{_calibrationDate} " +
                $"\n\n{_doseRateCalibrationFactor}\n\n{_doseRateHp10Level1}\n{_doseRateHp10Level2}\n{_cumulativeDoseThreshold}\n\n{"WebApp : "}{_webapp}\n\n{_ssidRegistered}{_listOfWifi}";
        }
    }
}
