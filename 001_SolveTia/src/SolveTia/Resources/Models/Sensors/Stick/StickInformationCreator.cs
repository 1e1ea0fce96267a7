using SolveTia.Resources.Strings;
using SolveTia.Utils;
using SolveTia.ViewModels;
using System.Globalization;

namespace SolveTia.Sensors.Stick
{
    /// <summary>
    /// Class qui centralise les informations du Capteur VallatraStick / RadStick pour fabriquer un rapport / compte rendu
    /// </summary>
    static class StickInformationCreator
    {
        /// <summary>
        /// Static fields rewritten by every SetStickInformations call.
        /// </summary>
        private static string _sensorName;
        private static string _separator;
        private static string _firmware;
        private static string _calibrationDate;
        private static string _calibrationFactor;

        /// <summary>
        /// Récupère et set les informations en-tête du capteur VallatraStick / RadStick
        /// </summary>
        private static void GetStickHeader()
        {
            _sensorName = StickModel.Instance.SensorName;
            _separator = "------------------------------------------------------------------------------------------";
        }

        /// <summary>
        /// Récupère et set les informations globales du capteur VallatraStick / RadStick
        /// </summary>
        private static void GetStickGlobalInformations()
        {
            _firmware = AppRes.firmware + " : " + StickModel.Instance.SensorVersion;
            _calibrationDate = AppRes.calibration_date + " : ";
            // Same date rule as the box report: exact "fr-FR" uses the culture's short date, every
            // other culture uses MM/dd/yyyy, and zero prints AppRes.nothing.
            if (CultureInfo.CurrentCulture.ToString() == "fr-FR")
                _calibrationDate += GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToShortDateString();
            else
                _calibrationDate += GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToString("MM/dd/yyyy");
        }

        /// <summary>
        /// Récupère et set les informations du seuil de dose du capteur VallatraStick / RadStick
        /// </summary>
        private static void GetStickCalibrationFactor()
        {
            // ToString uses the current culture, so under fr-FR a value of 1.25 prints as "1,25".
            _calibrationFactor = AppRes.dose_rate_calibration_factor + StickModel.Instance.FactorCalibration.ToString();
        }

        /// <summary>
        /// Créé les informations du capteur VallatraStick / RadStick sous forme d'une string
        /// </summary>
        /// <returns>Les informations du capteur VallatraStick / RadStick sous forme d'une string</returns>
        public static string SetStickInformations()
        {
            // All three getters must run before formatting, or values from an earlier call are
            // reused.
            GetStickHeader();
            GetStickGlobalInformations();
            GetStickCalibrationFactor();
            return $"{_sensorName}\n{_separator}\n{_firmware}\n{_calibrationDate}\n\n{_calibrationFactor}";
        }
    }
}
