/*
 * Exposes display text for a Vallatra Box sensor, computed on each read from the live sensor in
 * GlobalSession and from the stored settings in VallatraBoxModel. Nothing is cached, so the view
 * sees new values only after an Update method raises change notifications; UpdateAll raises them
 * for all four groups. A null sensor gives null or fallback text in the informations group instead
 * of throwing.
 */
using SolveTia.Appli;
using SolveTia.Extensions;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Utils.Converters.UnitsConverters;


namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;

public class SensorGlobalVallatraBoxViewModel : BaseViewModel
{
    public static SensorGlobalVallatraBoxViewModel Instance = new SensorGlobalVallatraBoxViewModel();

    #region informations

    public string SensorName => GlobalSession.Instance.Sensor?.Name;
    /// <summary>
    /// A null sensor makes HasProductSerialNumber false, because the lifted comparison null &gt; 0
    /// is false; a missing sensor and an Increment of 0 both show "-".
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
    /// <summary>
    /// Any state other than STATUT_OK, including a null sensor, shows the not-valid text.
    /// </summary>
    public string Status => GlobalSession.Instance.Sensor?.Statut == SENSOR_STATUT.STATUT_OK ? Resources.Strings.AppRes.valid : Resources.Strings.AppRes.no_valid;

    #endregion

    #region conformity and factor calibration

    /// <summary>
    /// Always four decimals, so 1.5 shows as "1.5000" with the current culture's decimal separator.
    /// </summary>
    public string CalibrationFactor => VallatraBoxModel.Instance.CalibrationFactor.ToString("0.0000");
    public string ConformityDate => VallatraBoxModel.Instance.ConformityDate;

    #endregion

    #region threshold

    public string Threshold1DoseRate => VallatraBoxModel.Instance.Threshold1DoseRate.FormatToString();
    public string Threshold2DoseRate => VallatraBoxModel.Instance.Threshold2DoseRate.FormatToString();
    public string ThresholdDose => VallatraBoxModel.Instance.ThresholdDose.FormatToString();

    public string ThresholdDoseTime => TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.ThresholdDoseTime);

    #endregion

    #region connectivity

    public string WebUrl => VallatraBoxModel.Instance.WebUrl;
    public string OptionalNtp => VallatraBoxModel.Instance.OptionalNTP;
    public string RestitutionDatasTime => TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.RestitutionDatas);
    /// <summary>
    /// Two entries A and B show "A, B"; an empty list shows an empty string.
    /// </summary>
    public string ListOfWifis => string.Join(", ", VallatraBoxModel.Instance.ListOfWifis);

    #endregion

    public void UpdateAll()
    {
        UpdateInformations();
        UpdateConformityAndFactor();
        UpdateThreshold();
        UpdateConnectivity();
    }

    public void UpdateInformations()
    {
        OnPropertyChanged(nameof(SensorName));
        // HasProductSerialNumber is raised before SerialNumber, whose text depends on it.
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

    public void UpdateThreshold()
    {
        OnPropertyChanged(nameof(Threshold1DoseRate));
        OnPropertyChanged(nameof(Threshold2DoseRate));
        OnPropertyChanged(nameof(ThresholdDose));
        OnPropertyChanged(nameof(ThresholdDoseTime));
    }

    public void UpdateConnectivity()
    {
        OnPropertyChanged(nameof(WebUrl));
        OnPropertyChanged(nameof(OptionalNtp));
        OnPropertyChanged(nameof(RestitutionDatasTime));
        OnPropertyChanged(nameof(ListOfWifis));
    }
}
