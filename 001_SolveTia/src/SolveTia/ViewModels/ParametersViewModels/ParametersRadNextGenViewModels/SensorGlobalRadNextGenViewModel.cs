/*
 * Exposes read-only display values for the connected sensor, taken from the session's current
 * sensor and from the RadNextGen model singleton. Every property is computed on read and nothing
 * is stored. The view therefore only picks up new values when one of the Update methods raises
 * change notifications for its group, and UpdateAll raises all four groups.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.RadNextGen;
using SolveTia.Utils;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels
{
    public class SensorGlobalRadNextGenViewModel : BaseViewModel
    {
        public static SensorGlobalRadNextGenViewModel Instance { get; } = new SensorGlobalRadNextGenViewModel();

        public string SensorName => GlobalSession.Instance.Sensor?.Name;

        /// <summary>
        /// Shown only when the sensor's Increment is above zero; with no sensor the lifted
        /// comparison is false, so "-" appears.
        /// </summary>
        public string SerialNumber => HasProductSerialNumber ? GlobalSession.Instance.Sensor?.SerialNumber : "-";

        public bool HasProductSerialNumber => GlobalSession.Instance.Sensor?.Increment > 0;

        public string FirmwareVersion => $"{GlobalSession.Instance.Sensor?.Branch}.{GlobalSession.Instance.Sensor?.Major}.{GlobalSession.Instance.Sensor?.Minor}"
            + (AppSettings.Select().IsInternalLicense ? $".{GlobalSession.Instance.Sensor?.Internal}" : "");

        public string MacAdress => GlobalSession.Instance.Sensor?.MacAddress;

        /// <summary>
        /// FACTORY mode both shows the line and fills its text; any other mode leaves it hidden and
        /// empty.
        /// </summary>
        public bool OperatingModeVisibility => (GlobalSession.Instance.Sensor?.OperatingMode == Sensors.SENSOR_OPERATING_MODE.FACTORY);

        public string OperatingMode => GlobalSession.Instance.Sensor?.OperatingMode == Sensors.SENSOR_OPERATING_MODE.FACTORY ? AppRes.factory : "";

        public string RegisteringStatus => RadNextGenModel.Instance.RegisteringStatus == false ? AppRes.SensorGlobalRadNextGenView_Data_NotActive : AppRes.SensorGlobalRadNextGenView_Data_Active;

        public string MeasureInMemoryStatus => RadNextGenModel.Instance.MeasureInMemoryStatus == false ? AppRes.SensorGlobalRadNextGenView_Data_No : AppRes.SensorGlobalRadNextGenView_Data_Yes;

        public string BLEStatus
        {
            get
            {
                // 1 maps to active, 2 to paired, and any other value to not active.
                return RadNextGenModel.Instance.BLEStatus == 1
                    ? AppRes.SensorGlobalRadNextGenView_Data_Active
                    : (RadNextGenModel.Instance.BLEStatus == 2
                    ? AppRes.SensorGlobalRadNextGenView_Data_Paired
                    : AppRes.SensorGlobalRadNextGenView_Data_NotActive);
            }
        }

        public bool IsVisibleErrorStatus => RadNextGenModel.Instance.ErrorStatus;

        /// <summary>
        /// Always four decimals, e.g. 1.23456 gives "1.2346", with the separator taken from the
        /// current culture.
        /// </summary>
        public string CalibrationFactor => RadNextGenModel.Instance.CalibrationFactor.ToString("0.0000");

        /// <summary>
        /// Hidden when Variant is 10, as is the conformity date.
        /// </summary>
        public bool IsVisibleCalibrationFactor => RadNextGenModel.Instance.Variant != 10;

        public string ConformityDate => RadNextGenModel.Instance.ConformityDate;

        public bool IsVisibleConformityDate => RadNextGenModel.Instance.Variant != 10;

        public string ProductDate => RadNextGenModel.Instance.ProductDate;

        public string RemainingMemory => RadNextGenModel.Instance.RemainingMemory;

        public string UserName => RadNextGenModel.Instance.UserName;

        /// <summary>
        /// Shown only for Variant 30.
        /// </summary>
        public bool IsVisibleUserName => RadNextGenModel.Instance.Variant == 30;

        public void UpdateAll()
        {
            UpdateInformations();
            UpdateConformityAndFactor();
            UpdateDateAndMemory();
            UpdateUserName();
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
            OnPropertyChanged(nameof(RegisteringStatus));
            OnPropertyChanged(nameof(BLEStatus));
            OnPropertyChanged(nameof(MeasureInMemoryStatus));
            OnPropertyChanged(nameof(IsVisibleErrorStatus));
        }

        public void UpdateConformityAndFactor()
        {
            OnPropertyChanged(nameof(CalibrationFactor));
            OnPropertyChanged(nameof(ConformityDate));
            OnPropertyChanged(nameof(IsVisibleConformityDate));
        }

        public void UpdateDateAndMemory()
        {
            OnPropertyChanged(nameof(RemainingMemory));
            OnPropertyChanged(nameof(ProductDate));
        }

        public void UpdateUserName()
        {
            OnPropertyChanged(nameof(UserName));
        }
    }
}
