/*
 * Provides display values for a Vallatra CRN sensor, read on demand from the live sensor in
 * GlobalSession and from the stored settings in VallatraCrnModel, including the background-noise
 * factor and the presence-detection duration. Values are not cached, so the view updates only when
 * an Update method raises change notifications. UpdateAll covers all five groups. A null sensor
 * gives null or fallback text in the informations group rather than throwing.
 */
using SolveTia.Appli;
using SolveTia.Extensions;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Utils.Converters.UnitsConverters;


namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

public class SensorGlobalVallatraCrnViewModel : BaseViewModel
{
    /// <summary>
    /// Get-only, so this shared instance cannot be replaced after type initialisation.
    /// </summary>
    public static SensorGlobalVallatraCrnViewModel Instance { get; } = new SensorGlobalVallatraCrnViewModel();

    #region informations

    public string SensorName => GlobalSession.Instance.Sensor?.Name;
    /// <summary>
    /// A null sensor or an Increment of 0 makes HasProductSerialNumber false through the lifted
    /// comparison, so the serial shows "-".
    /// </summary>
    public string SerialNumber => HasProductSerialNumber == false ? "-" : GlobalSession.Instance.Sensor?.SerialNumber;
    public bool HasProductSerialNumber => GlobalSession.Instance.Sensor?.Increment > 0;
    public string MacAdress => GlobalSession.Instance.Sensor?.MacAddress;

    public string FirmwareVersion
    {
        get
        {
            var firmwareVersion = $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}";
            if (AppSettings.Select().IsInternalLicense)
            {
                firmwareVersion += $".{GlobalSession.Instance.Sensor?.Internal}";
            }
            return firmwareVersion;
        }
    }

    public bool OperatingModeVisibility => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY;
    public string OperatingMode => GlobalSession.Instance.Sensor?.OperatingMode == SENSOR_OPERATING_MODE.FACTORY ? Resources.Strings.AppRes.factory : "";
    public string Status => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid;

    #endregion

    #region conformity and factor calibration

    /// <summary>
    /// Fixed four decimals: 1.5 shows as "1.5000" in the current culture.
    /// </summary>
    public string CalibrationFactor => VallatraCrnModel.Instance.CalibrationFactor.ToString("0.0000");
    public string ConformityDate => VallatraCrnModel.Instance.ConformityDate;

    #endregion

    #region background noise

    /// <summary>
    /// Exposed as a raw float, unlike the formatted strings around it, so the binding decides how
    /// it is shown.
    /// </summary>
    public float BackgroundNoiseFactor => VallatraCrnModel.Instance.BackgroundNoiseFactor;
    public string BackgroundNoiseFactorDate => VallatraCrnModel.Instance.BackgroundNoiseFactorDate;
    public string EchantillonnageBackgroundNoisePeriod => TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraCrnModel.Instance.EchantillonnageBackgroundNoisePeriod);
    #endregion

    #region detection presence

    /// <summary>
    /// Values below 1000 stay in milliseconds, so 500 gives "500" plus the milliseconds text. From
    /// 1000 upward the value is divided by 1000. A quotient of at most 1 takes the singular second
    /// text (1000 gives "1"), and larger quotients take the plural (3000 gives "3").
    /// </summary>
    public string DurationDetection =>
        VallatraCrnModel.Instance.DetectionDuration >= 1000 ? (VallatraCrnModel.Instance.DetectionDuration / 1000) <= 1 ? (VallatraCrnModel.Instance.DetectionDuration / 1000) + " " + Resources.Strings.AppRes.second
                        : (VallatraCrnModel.Instance.DetectionDuration / 1000) + " " + Resources.Strings.AppRes.seconds
        : VallatraCrnModel.Instance.DetectionDuration + " " + Resources.Strings.AppRes.milliseconds;

    #endregion

    #region connectivity

    public string WebUrl => VallatraCrnModel.Instance.WebUrl;
    public string OptionalNtp => VallatraCrnModel.Instance.OptionalNtp;
    public string RestitutionDatasTime => TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraCrnModel.Instance.RestitutionDatas);
    /// <summary>
    /// Comma-and-space join, so entries A and B show "A, B" and an empty list shows an empty
    /// string.
    /// </summary>
    public string ListOfWifis => string.Join(", ", VallatraCrnModel.Instance.ListOfWifis);

    #endregion

    public void UpdateAll()
    {
        UpdateInformations();

        UpdateConformityAndFactor();
        UpdateBackgroundNoise();

        UpdateConnectivity();
        UpdateDetectionPresence();
    }

    public void UpdateInformations()
    {
        OnPropertyChanged(nameof(SensorName));
        OnPropertyChanged(nameof(HasProductSerialNumber));
        OnPropertyChanged(nameof(SerialNumber));
        OnPropertyChanged(nameof(MacAdress));

        OnPropertyChanged(nameof(FirmwareVersion));

        OnPropertyChanged(nameof(OperatingModeVisibility));
        OnPropertyChanged(nameof(OperatingMode));
        OnPropertyChanged(nameof(Status));
    }

    public void UpdateConformityAndFactor()
    {
        OnPropertyChanged(nameof(CalibrationFactor));
        OnPropertyChanged(nameof(ConformityDate));
    }

    public void UpdateDetectionPresence()
    {
        OnPropertyChanged(nameof(DurationDetection));
    }

    public void UpdateBackgroundNoise()
    {
        OnPropertyChanged(nameof(BackgroundNoiseFactor));
        OnPropertyChanged(nameof(BackgroundNoiseFactorDate));
        OnPropertyChanged(nameof(EchantillonnageBackgroundNoisePeriod));
    }

    public void UpdateConnectivity()
    {
        OnPropertyChanged(nameof(WebUrl));
        OnPropertyChanged(nameof(OptionalNtp));
        OnPropertyChanged(nameof(RestitutionDatasTime));
        OnPropertyChanged(nameof(ListOfWifis));
    }
}
