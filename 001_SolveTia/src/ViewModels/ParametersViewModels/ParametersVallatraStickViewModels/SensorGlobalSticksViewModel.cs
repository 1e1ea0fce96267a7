/*
 * Shows the stick sensor's serial number, version and calibration date, copied from
 * GlobalSession.Instance.GlobalOldSensor into stored properties. UpdateAll copies them again and
 * re-notifies SensorFullName. ClearData overwrites them with placeholder values and hides the
 * update button.
 */
using SolveTia.Resources.Strings;
using SolveTia.Utils;
using System.Globalization;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels
{
    public class SensorGlobalSticksViewModel : BaseViewModel
    {
        public static SensorGlobalSticksViewModel Instance { get; } = new();

        #region Private
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public SensorGlobalSticksViewModel()
        {
            SetMajButtonVisible();
        }
        #endregion

        #region Commands
        #endregion

        #region Binded Properties
        #endregion

        #region Methods

        /// <summary>
        /// GlobalOldSensor must be non-null when this runs, because the Set methods read its
        /// members without null checks.
        /// </summary>
        public void UpdateAll()
        {
            SetMajButtonVisible();
            SetSerialNumber();
            OnPropertyChanged(nameof(SensorFullName));
            SetVersion();
            SetCalibrationDate();
        }

        public override void ClearData()
        {
            SerialNumber = "lala";
            IsVisibleMaj = false;
            Version = string.Empty;
            CalibrationDate = string.Empty;
        }

        public bool IsVisibleMaj
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Always sets the flag to true. Within this class, only ClearData hides the update button.
        /// </summary>
        public void SetMajButtonVisible()
        {
            IsVisibleMaj = true;
        }

        public string SerialNumber 
        { 
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void SetSerialNumber()
        {
            SerialNumber = GlobalSession.Instance.GlobalOldSensor.SerialNumber;
        }

        public string Version 
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void SetVersion()
        {
            Version = GlobalSession.Instance.GlobalOldSensor.SensorVersion;
        }

        public string CalibrationDate 
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// A calibration date of 0 shows the "nothing" text. Otherwise the timestamp is converted
        /// by Timestamp.TimeStampToDate and printed with the short date pattern under fr-FR
        /// (day/month/year). Under any other culture it is printed as MM/dd/yyyy (month/day/year).
        /// </summary>
        public void SetCalibrationDate()
        {
            if (CultureInfo.CurrentCulture.ToString() == "fr-FR")
                CalibrationDate = CalibrationDate = GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToShortDateString();
            else
                CalibrationDate = CalibrationDate = GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToString("MM/dd/yyyy");
        }

        #endregion
    }
}
