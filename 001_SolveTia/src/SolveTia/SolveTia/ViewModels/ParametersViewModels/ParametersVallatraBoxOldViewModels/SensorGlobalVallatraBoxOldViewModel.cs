/*
 * Shows the identity details of the current old sensor from GlobalSession, formats its calibration
 * date, and runs the pairing message and pairing button state. Pairing starts with
 * SetMessageIsPairing, which disables the button. One of the three result methods then shows its
 * message for 3 seconds and enables the button again. IsPairing is a plain field, so every change
 * to it is followed by UpdateStatePairButton to refresh the bound values.
 */
using System.Globalization;
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels
{
    public class SensorGlobalVallatraBoxOldViewModel : BaseViewModel
    {
        #region Property

        public static SensorGlobalVallatraBoxOldViewModel Instance { get; } = new SensorGlobalVallatraBoxOldViewModel();

        public bool ErrorDuringSave;

        /// <summary>
        /// IsPairing does not raise change notifications itself; IsEnablePairButton and
        /// OpacityPairButton only update through UpdateStatePairButton.
        /// </summary>
        public bool IsPairing;

        #endregion

        #region Construct

        public SensorGlobalVallatraBoxOldViewModel()
        {
            // Values are only filled in when SensorsChecker reports an old box; otherwise the
            // instance starts empty until UpdateAll is called.
            if (SensorsChecker.IsVallatraBoxOld())
            {
                UpdateAll();
                SetCalibrationDate();
                UpdateStatePairButton();
            }
        }

        #endregion

        #region Properties

        // SERIAL_NUMBER /////////////////////////////////////////////////////////

        public string SerialNumber => GlobalSession.Instance.GlobalOldSensor.SerialNumber;

        // VERSION FIRMWARE ////////////////////////////////////////////////////

        public string Version => GlobalSession.Instance.GlobalOldSensor.SensorVersion;

        // MAC ADRESS ////////////////////////////////////////////////////////

        public string MacAddress => GlobalSession.Instance.GlobalOldSensor.MacAdress;

        #endregion
        #region Methode

        /// <summary>
        /// Announces the sensor identity properties so bindings read them again from
        /// GlobalSession.Instance.GlobalOldSensor.
        /// </summary>
        public void UpdateAll()
        {
            SetCalibrationDate();
            OnPropertyChanged(nameof(MacAddress));
            OnPropertyChanged(nameof(SerialNumber));
            OnPropertyChanged("SensorFullName");
            OnPropertyChanged(nameof(Version));

            // GetWifiList appends without clearing, so it only runs while the list is empty, to
            // avoid loading the networks twice.
            if (OldNetworkConfigurationViewModel.Instance.SolveTiaListOfNetworks.Count == 0)
            {
                OldNetworkConfigurationViewModel.Instance.GetWifiList();
            }
        }

        /// <summary>
        /// Only the calibration date is reset; the identity properties read the sensor directly.
        /// </summary>
        public override void ClearData()
        {
            CalibrationDate = string.Empty;
        }
        
        // DATE CALIBRATION SENSOR ////////////////////////////////////////////////////

        public string CalibrationDate
        {
            get => GetValue<string>(nameof(CalibrationDate));
            set => SetValue(value, nameof(CalibrationDate));
        }

        public void SetCalibrationDate()
        {
            // A calibration date of 0 shows AppRes.nothing; otherwise the timestamp is converted
            // with Timestamp.TimeStampToDate and shown as the culture's short date under fr-FR, or
            // always as MM/dd/yyyy in other cultures, so the 5th of March shows as 03/05/yyyy.
            CalibrationDate = CultureInfo.CurrentCulture.ToString() == "fr-FR" ? GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToShortDateString() : GlobalSession.Instance.GlobalOldSensor.CalibrationDate == 0 ? AppRes.nothing : Timestamp.TimeStampToDate(GlobalSession.Instance.GlobalOldSensor.CalibrationDate).ToString("MM/dd/yyyy");
        }

        // APPAIR //////////////////////////////////////////////////////////

        // PAIRING MESSAGE //////////////////////////////////////////////////////////

        public string PairVallatraWebMessage
        {
            get => GetValue<string>(nameof(PairVallatraWebMessage));
            set => SetValue(value, nameof(PairVallatraWebMessage));
        }

        /// <summary>
        /// Each result method keeps its message for 3 seconds, then clears it and enables the
        /// pairing button again.
        /// </summary>
        public async Task SetErrorPairMessage()
        {
            PairVallatraWebMessage = AppRes.error_appair_platform;
            await Task.Delay(3000);
            PairVallatraWebMessage = "";
            IsPairing = false;
            UpdateStatePairButton();
        }

        public async Task SetErrorPairMessageServerState()
        {
            // This message is a fixed text and is not read from AppRes.
            PairVallatraWebMessage = "Web Exception, la plateforme ne répond pas ";
            await Task.Delay(3000);
            PairVallatraWebMessage = "";
            IsPairing = false;
            UpdateStatePairButton();
        }


        public async Task SetValidationPairMessage()
        {
            PairVallatraWebMessage = AppRes.appair_platform_ok;
            await Task.Delay(3000);
            PairVallatraWebMessage = "";
            IsPairing = false;
            UpdateStatePairButton();
        }


        /// <summary>
        /// Disables the button before showing the pairing text, so it cannot be pressed again while
        /// pairing runs.
        /// </summary>
        public void SetMessageIsPairing()
        {
            IsPairing = true;
            UpdateStatePairButton();
            PairVallatraWebMessage = AppRes.appair_platform_is_pairing;
        }

        // BUTTON APPAIR ////////////////////////////////////////////////////
        public bool IsEnablePairButton => !IsPairing;
        /// <summary>
        /// The button is at full opacity when idle and at 0.5 while pairing.
        /// </summary>
        public double OpacityPairButton => IsPairing == false ? 1 : 0.5;

        public void UpdateStatePairButton()
        {
            OnPropertyChanged(nameof(IsEnablePairButton));
            OnPropertyChanged(nameof(OpacityPairButton));
        }

        #endregion


    }
}
