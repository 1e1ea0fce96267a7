/*
 * Builds a multi-line text summary of VallatraBoxModel.Instance for display. Each private helper
 * fills one group of static string fields, and GetVallatraBoxInformations runs them all before
 * joining the groups with separator lines. The fields are shared static state that every call
 * overwrites, so the result only reflects values set during that call. Status comes from
 * GlobalSession.Instance.Sensor rather than the model.
 */
using SolveTia.Resources.Strings;

namespace SolveTia.Sensors.VallatraBox
{
    public abstract class VallatraBoxInformationCreator
    {
        /// <summary>
        /// Dashed rule placed between the sections of the summary.
        /// </summary>
        private static readonly string Separator = "------------------------------------------------------------------------------------------";
        private static string _firmware;
        private static string _macAddress;
        private static string _statut;
        private static string _doseRateCalibrationFactor;
        private static string _conformityDate;
        private static string _doseRateLvl1;
        private static string _doseRateLvl2;
        private static string _doseHp10InterventionLvl1;
        private static string _doseHp10InterventionLvl2;
        private static string _webServerDomain;
        private static string _restitutionDatasTime;
        private static string _ntpOptionnal;
        private static string _ssidRegistered;
        private static string _listOfWifi;
        
        private static void GetVallatraBoxGlobalInformations()
        {
            _macAddress = AppRes.adress_mac + " : " + VallatraBoxModel.Instance.MacAddress;
            _firmware = AppRes.firmware + " : " + VallatraBoxModel.Instance.Firmware;
            // When there is no session sensor, the comparison fails and the text shows no_valid.
            _statut = AppRes.status + " : " + (GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? AppRes.valid : AppRes.no_valid);
        }

        private static void GetVallatraBoxCalibrationFactor()
        {
            // This label is joined to the value with no " : ", unlike the conformity date.
            _doseRateCalibrationFactor = AppRes.dose_rate_calibration_factor + VallatraBoxModel.Instance.CalibrationFactor;
            _conformityDate = AppRes.conformity_date + " : " + VallatraBoxModel.Instance.ConformityDate;
        }

        private static void GetVallatraBoxThreshold()
        {
            _doseRateLvl1 = AppRes.SensorGlobalVallatraBoxView_SeuilNiveau_1 + VallatraBoxModel.Instance.Threshold1DoseRate + " µSv/h";
            _doseRateLvl2 = AppRes.SensorGlobalVallatraBoxView_SeuilNiveau_2 + VallatraBoxModel.Instance.Threshold2DoseRate + " µSv/h";
            _doseHp10InterventionLvl1 = AppRes.SensorGlobalVallatraBoxView_Dose + VallatraBoxModel.Instance.ThresholdDose + " µSv";
            // The dose time is formatted by TimeToMaxUnitConverter rather than printed as a raw
            // number.
            _doseHp10InterventionLvl2 = AppRes.SensorGlobalVallatraBoxView_Dose_Time + Utils.Converters.UnitsConverters.TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.ThresholdDoseTime);
        }

        private static void GetVallatraBoxAppairInformations()
        {
            _webServerDomain = AppRes.PairingInformationsVallatraBoxView_WebServerDomain + VallatraBoxModel.Instance.WebUrl;
            // RestitutionDatas also goes through the time converter.
            _restitutionDatasTime = AppRes.Restitution_Datas_Time + Utils.Converters.UnitsConverters.TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.RestitutionDatas);
            _ntpOptionnal = AppRes.NTP_Optional + VallatraBoxModel.Instance.OptionalNTP;
        }
        private static void GetVallatraBoxSsidInformations()
        {
            // The list is cleared first because the static field still holds the previous call's
            // SSIDs.
            _listOfWifi = "";
            _ssidRegistered = AppRes.registered_ssids;
            // Each SSID goes on its own line, indented by ten spaces.
            VallatraBoxModel.Instance.ListOfWifis.ForEach(network => _listOfWifi += "\n          " + network);
        }
        /// <summary>
        /// The five fill calls must run before the string is built, or the previous call's values
        /// would appear.
        /// </summary>
        public static string GetVallatraBoxInformations()
        {
            GetVallatraBoxGlobalInformations();
            GetVallatraBoxCalibrationFactor();
            GetVallatraBoxThreshold();
            GetVallatraBoxAppairInformations();
            GetVallatraBoxSsidInformations();

            return $"{VallatraBoxModel.Instance.Name}\n{Separator} " +
                   $"\n{_macAddress} \n{_firmware} \n{_statut} " +
                   $"\n{Separator} " +
                   $" \n{_doseRateCalibrationFactor} \n{_conformityDate} " +
                   $"\n{Separator} " +
                   $"\n\n{_doseRateLvl1} \n{_doseRateLvl2} \n{_doseHp10InterventionLvl1} \n{_doseHp10InterventionLvl2} " +
                   $"\n{Separator} " +
                   $"\n \n{_webServerDomain} \n{_restitutionDatasTime} \n{_ntpOptionnal}\n{Separator} " +
                   $"\n{_ssidRegistered} {_listOfWifi}";
        }
    }
}
