/*
 * Builds the multi-line information text for the VallatraOp from VallatraOpModel.Instance.
 * SetVallatraOpInformations calls eight private Get* methods, each writing formatted lines into
 * private static fields. It then joins those fields into one string, with blank lines between the
 * groups. Because the fields are static and rewritten on every call, the text reflects the model
 * at call time, and all callers share the same fields.
 */
using SolveTia.Resources.Strings;
using SolveTia.Utils.Converters.UnitsConverters;

namespace SolveTia.Sensors.VallatraOp
{
    #region Informations

    /// <summary>
    /// Create headerInformations and separator
    /// </summary>
    internal static class VallatraOpInformationCreator
    {
        /// <summary>
        /// There is one field per output line, and each holds a current value only after its Get*
        /// method has run in the present SetVallatraOpInformations call.
        /// </summary>
        private static string SensorName;
        private static string Separator;
        private static string Firmware;
        private static string MacAddress;
        private static string ConformityDate;
        private static string Statut;
        private static string RestitutionMode;
        private static string RestitutionModeValue;
        private static string EnergieCalibrationFactor;
        private static string DoseRateCalibrationFactor;
        private static string DoseRateHP10Level1;
        private static string DoseRateHP10Level2;
        private static string DoseHP10InterventionLvl1;
        private static string DoseHP10InterventionLvl2;
        private static string _adcThreshold;
        private static string _integrationTimeT1;
        private static string _integrationTimeT2;
        private static string _sipmRegulation;
        private static string _cryptoDevice;
        private static string _webServerDomain;
        private static string _ntp;
        private static string SSIDRegistered;
        private static string ListOfWifi;

        #endregion

        #region Calculation of heading information VallatraOp

        /// <summary>
        /// Gets the VallatraOp properties.
        /// </summary>
        private static void GetVallatraOpHeader()
        {
            // The model's Name includes the serial number only when its Increment is non-zero.
            SensorName = $"{VallatraOpModel.Instance.Name}";
            Separator = $"{"------------------------------------------------------------------------------------------"}";
        }
        /// <summary>
        /// Gets the VallatraOp global informations.
        /// </summary>
        private static void GetVallatraOpGlobalInformations()
        {
            Firmware = $"{AppRes.firmware} : {VallatraOpModel.Instance.Firmware}";
            MacAddress = $"{AppRes.adress_mac} : {VallatraOpModel.Instance.MacAddress}";
            ConformityDate = $"{AppRes.conformity_date} : {VallatraOpModel.Instance.ConformityDate}";
            // The status comes from GlobalSession.Instance.Sensor rather than from
            // VallatraOpModel.Instance. When that sensor is null, the comparison is false and the
            // text shows no_valid.
            Statut = $"{AppRes.status} : {(GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? @AppRes.valid : @AppRes.no_valid)}";
        }
        /// <summary>
        /// Gets the VallatraOp restitution mode.
        /// </summary>
        private static void GetVallatraOpRestitutionMode()
        {
            // Only the three known modes set RestitutionModeValue. For any other mode the field
            // keeps what an earlier call stored, which is null before the first match.
            if (VallatraOpModel.Instance.RestitutionDatasMode == RESTITUTION_DATAS_MODE.REAL_TIME)
                RestitutionModeValue = AppRes.real_time;
            else if (VallatraOpModel.Instance.RestitutionDatasMode == RESTITUTION_DATAS_MODE.END_INTERVENTION)
                RestitutionModeValue = AppRes.end_of_intervention;
            else if (VallatraOpModel.Instance.RestitutionDatasMode == RESTITUTION_DATAS_MODE.PERIODICAL)
                RestitutionModeValue = AppRes.periodical;

            RestitutionMode = $"{AppRes.datas_restitution_mode} : {RestitutionModeValue}";
        }
        /// <summary>
        /// Gets the VallatraOp calibration factors.
        /// </summary>
        private static void GetVallatraOpCalibrationFactors()
        {
            // The label and the number are joined with no separator. double.ToString uses the
            // current culture, so the decimal mark follows the machine's regional settings.
            EnergieCalibrationFactor = $"{AppRes.energy_calibration_factor}{VallatraOpModel.Instance.CalibrationFactorEnergy.ToString()}";
            DoseRateCalibrationFactor = $"{AppRes.dose_rate_calibration_factor}{VallatraOpModel.Instance.CalibrationFactorDoseRate.ToString()}";

        }
        /// <summary>
        /// Gets the VallatraOp threshold.
        /// </summary>
        private static void GetVallatraOpThreshold()
        {
            // The thresholds get fixed units appended: µSv/h for the two rate levels and µSv for
            // the two cumulative levels.
            DoseRateHP10Level1 = $"{AppRes.dose_rate_hp_level1}{VallatraOpModel.Instance.ThresholdDoseRateLevel1.ToString()} µSv/h";
            DoseRateHP10Level2 = $"{AppRes.dose_rate_hp_level2}{VallatraOpModel.Instance.ThresholdDoseRateLevel2.ToString()} µSv/h";
            DoseHP10InterventionLvl1 = $"{AppRes.dose_threshold_hp10_intervention_lvl1}{VallatraOpModel.Instance.ThresholdCumulativeDoseLevel1.ToString()} µSv";
            DoseHP10InterventionLvl2 = $"{AppRes.dose_threshold_hp10_intervention_lvl2}{VallatraOpModel.Instance.ThresholdCumulativeDoseLevel2.ToString()} µSv";

        }
        /// <summary>
        /// Gets the VallatraOp measure informations.
        /// </summary>
        private static void GetVallatraOpMeasureInformations()
        {
            // The ADC line shows the value CalculAdc derives from AdcMeasure, and t1 and t2 go
            // through TimeConverter before printing.
            _adcThreshold = AppRes.adc_threshold_value + VallatraOpComputer.CalculAdc(VallatraOpModel.Instance.AdcMeasure).ToString();
            _integrationTimeT1 = AppRes.integration_time_t1 + TimeConverter.ConvertNanoSecondsToMicroSeconds(VallatraOpModel.Instance.t1).ToString();
            _integrationTimeT2 = AppRes.integration_time_t2 + TimeConverter.ConvertNanoSecondsToMicroSeconds(VallatraOpModel.Instance.t2).ToString();
            // Only a SiPMRegulation of exactly 1 prints activate. Every other value, including 0,
            // prints not_activate.
            _sipmRegulation = AppRes.sipm_regulation + (VallatraOpModel.Instance.SiPMRegulation== 1 ? @AppRes.activate : @AppRes.not_activate);
        }
        /// <summary>
        /// Gets the VallatraOp appair informations.
        /// </summary>
        private static void GetVallatraOpAppairInformations()
        {
            // The line reads invalid when any of CryptoDevice, IdLicence or WebUrl is null or
            // empty, and valid only when all three are set.
            _cryptoDevice = AppRes.crypto_device_id_licence +((string.IsNullOrEmpty(VallatraOpModel.Instance?.CryptoDevice) || string.IsNullOrEmpty(VallatraOpModel.Instance?.IdLicence) || string.IsNullOrEmpty(VallatraOpModel.Instance?.WebUrl)) ? @AppRes.invalid : @AppRes.valid);
            _webServerDomain = AppRes.web_server_domain + VallatraOpModel.Instance?.WebUrl;
            // A null Instance or an unset NTP name leaves only the label, because concatenating a
            // null string adds nothing.
            _ntp = "Ntp : "+ VallatraOpModel.Instance?.OptionalNTP;
        }
        /// <summary>
        /// Gets the VallatraOp SSID informations.
        /// </summary>
        private static void GetVallatraOpSSIDInformations()
        {
            // ListOfWifi is reset first so that names from an earlier call do not pile up. Each
            // registered name is then appended on its own indented line, and ListOfWifis must be
            // non-null for ForEach to run.
            ListOfWifi = "";
            SSIDRegistered = AppRes.registered_ssids;
            VallatraOpModel.Instance.ListOfWifis.ForEach(network =>
                    ListOfWifi += $"\n          {network}");
        }
        #endregion

        #region Write VallatraOp Informations
        /// <summary>
        /// Set The VallatraOp Informations.
        /// </summary>
        public static string SetVallatraOpInformations()
        {
            // All the Get* calls must run before the return expression, which only reads the
            // fields they fill. Their order among themselves does not matter, since none reads
            // another's output.
            GetVallatraOpHeader();
            GetVallatraOpGlobalInformations();
            GetVallatraOpRestitutionMode();
            GetVallatraOpCalibrationFactors();
            GetVallatraOpThreshold();
            GetVallatraOpMeasureInformations();
            GetVallatraOpAppairInformations();
            GetVallatraOpSSIDInformations();
            // Groups are separated by blank lines, and most lines carry a trailing space before
            // the newline.
            return $"{SensorName}\n" +
                $"{Separator} \n" +
                $"{Firmware} \n" +
                $"{MacAddress} \n" +
                $"{ConformityDate} \n" +
                $"{Statut} " +
                $"\n\n{RestitutionMode} \n" +
                $"{EnergieCalibrationFactor} \n" +
                $"{DoseRateCalibrationFactor} " +
                $"\n\n{DoseRateHP10Level1} \n" +
                $"{DoseRateHP10Level2} \n" +
                $"{DoseHP10InterventionLvl1} \n" +
                $"{DoseHP10InterventionLvl2} " +
                $"\n\n{_adcThreshold} \n" +
                $"{_integrationTimeT1} \n" +
                $"{_integrationTimeT2} \n" +
                $"{_sipmRegulation}" +
                $"\n\n{_cryptoDevice} \n" +
                $"{_webServerDomain} \n" +
                $"{_ntp} \n" +
                $"{SSIDRegistered} {ListOfWifi}";
        }
        #endregion
    }
}
