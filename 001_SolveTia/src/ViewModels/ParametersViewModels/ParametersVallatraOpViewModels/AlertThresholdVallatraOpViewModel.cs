/*
 * Edits the four alert thresholds of a VallatraOp sensor (two dose-rate levels and two
 * cumulative-dose levels) and writes them to the device. GetVallatraOpThresholdValues copies the
 * editable values from VallatraOpModel. The ...ValueSaved properties read the model directly, so
 * the view can show stored values next to the edits. The Verify methods require level 1 to be
 * strictly below level 2 for both pairs, and they gate the send button through
 * _isActivateSendButton. SentThresholdToVallatraOp range-checks the values, connects and writes
 * them. ResultOfThresholdSender then checks the reply and saves before the session disconnects.
 */
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using System.Threading.Tasks;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels
{
    public class AlertThresholdVallatraOpViewModel : BaseViewModel
    {
        public static AlertThresholdVallatraOpViewModel Instance { get; } = new();

        #region Private
        /// <summary>
        /// The single source for the send button's enabled state and opacity. Changes reach the
        /// view only when UpdateSendButton is called.
        /// </summary>
        private bool _isActivateSendButton;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AlertThresholdVallatraOpViewModel()
        {
            // The editable fields start from the model values. The button starts enabled without
            // any Verify check having run.
            GetVallatraOpThresholdValues();
            _isActivateSendButton = true;
            UpdateSendButton();
        }
        #endregion

        #region Commands
        #endregion

        #region Binded Properties
        public string ValidationText
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies the model's stored thresholds over the editable fields, which discards any edits
        /// not yet sent.
        /// </summary>
        public void GetVallatraOpThresholdValues()
        {
            DoseRateLevel1 = VallatraOpModel.Instance.ThresholdDoseRateLevel1;
            DoseRateLevel2 = VallatraOpModel.Instance.ThresholdDoseRateLevel2;
            CumulativeDoseLevel1 = VallatraOpModel.Instance.ThresholdCumulativeDoseLevel1;
            CumulativeDoseLevel2 = VallatraOpModel.Instance.ThresholdCumulativeDoseLevel2;

        }
        /// <summary>
        /// Re-notifies only the four saved-value properties. The editable fields are refreshed by
        /// GetVallatraOpThresholdValues instead.
        /// </summary>
        public void UpdateAll()
        {
            OnPropertyChanged(nameof(DoseRateLevel1ValueSaved));
            OnPropertyChanged(nameof(DoseRateLevel2ValueSaved));
            OnPropertyChanged(nameof(DoseCumulativeLevel1ValueSaved));
            OnPropertyChanged(nameof(DoseCumulativeLevel2ValueSaved));
        }

        public double DoseRateLevel1
        {
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DoseRateLevel1ValueSaved
        {
            get=> VallatraOpModel.Instance.ThresholdDoseRateLevel1;
        }

        public double DoseRateLevel2           
        { 
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DoseRateLevel2ValueSaved
        {
            get => VallatraOpModel.Instance.ThresholdDoseRateLevel2;
        }

        public double CumulativeDoseLevel1   
        { 
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DoseCumulativeLevel1ValueSaved
        {
            get => VallatraOpModel.Instance.ThresholdCumulativeDoseLevel1;
        }

        public double CumulativeDoseLevel2   
        { 
            get => GetValue<double>();
            set => SetValue(value);
        }

        public double DoseCumulativeLevel2ValueSaved
        {
            get => VallatraOpModel.Instance.ThresholdCumulativeDoseLevel2;
        }
        

        /// <summary>
        /// Returns 0.5 when the send button is inactive and 1 otherwise, matching
        /// IsEnableSendButton.
        /// </summary>
        public double OpacitySendButton
        { 
            get
            {
                if (_isActivateSendButton == false)
                    return 0.5;
                else
                    return 1;
            }
        }

        public bool IsEnableSendButton
        { 
            get => _isActivateSendButton;
        }

        public void UpdateSendButton()
        {
            OnPropertyChanged(nameof(OpacitySendButton));
            OnPropertyChanged(nameof(IsEnableSendButton));
        }

        /// <summary>
        /// After user validates values
        /// </summary>
        /// <returns></returns>
        public async Task SentThresholdToVallatraOp()
        {
            // Each value must be below 1e6. For example, 999999.9 passes, while exactly 1e6 is
            // rejected; a NaN value also fails these comparisons. On rejection only the message is
            // set: nothing is sent and the button state is left unchanged.
            if (!(DoseRateLevel1 < 1e6 &&
                DoseRateLevel2 < 1e6 &&
                CumulativeDoseLevel1 < 1e6 &&
                CumulativeDoseLevel2 < 1e6))
            {
                ValidationText = AppRes.riumop_threshold_too_large;
                return ;
            }

            // The order of steps matters. It connects and waits 1.5 s, then disables the button.
            // It writes rate 1, rate 2, cumulative 1 and cumulative 2, waits 1 s for the reply and
            // checks it. Only after that does it disconnect.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_CONNECT));
            await Task.Delay(1500);
            _isActivateSendButton = false;
            UpdateSendButton();
            ValidationText = AppRes.alert_registration;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_WRITE_RIUMOP_THRESHOLDS, DoseRateLevel1, DoseRateLevel2, CumulativeDoseLevel1, CumulativeDoseLevel2));
            await Task.Delay(1000);
            await ResultOfThresholdSender();
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.CMD_DISCONNECT));
        }

        /// <summary>
        /// To know the answer of VallatraOp
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ResultOfThresholdSender()
        {
            // Reads the sensor's last response. On success it sends APP_SAVE, shows the
            // confirmation for 2 s, re-enables the button, then reloads the editable and saved
            // values from the model. On failure the edits are kept and the button is re-enabled
            // after 3 s.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(TramesInterpreter.CMD.APP_SAVE));
                ValidationText = AppRes.seuils_send_validation;
                await Task.Delay(2000);
                _isActivateSendButton = true;
                UpdateSendButton();
                ValidationText = "";
                GetVallatraOpThresholdValues();
                UpdateAll();
                return await Task.FromResult(true);
            }
            else
            {
                ValidationText = AppRes.seuils_send_not_validation;
                await Task.Delay(3000);
                _isActivateSendButton = true;
                UpdateSendButton();
                ValidationText = "";
                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// These warning flags are set and cleared only by the Verify methods.
        /// </summary>
        public bool IsVisibleMessageDoseRateLevel1 
        { 
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleMessageDoseRateLevel2           
        { 
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Level 1 must be strictly below level 2. With rate 1 = 5 and rate 2 = 5, the warning
        /// shows and sending is blocked. When the pair is valid, both rate warnings clear and the
        /// button follows the cumulative pair's check. So a valid rate pair cannot re-enable
        /// sending while the cumulative pair is invalid.
        /// </summary>
        public void VerifyDoseRateEntryLevel1()
        {
            if (DoseRateLevel1 >= DoseRateLevel2)
            {
                IsVisibleMessageDoseRateLevel1 = true;
                _isActivateSendButton = false;
            }
            else
            {
                IsVisibleMessageDoseRateLevel1 = false;
                IsVisibleMessageDoseRateLevel2 = false;
                _isActivateSendButton = CumulativeDoseLevel1 < CumulativeDoseLevel2;
            }
            UpdateSendButton();
        }
        
        /// <summary>
        /// Applies the same rule from the level 2 field; equal values also fail.
        /// </summary>
        public void VerifyDoseRateEntryLevel2()
        {
            if (DoseRateLevel2 <= DoseRateLevel1)
            {
                IsVisibleMessageDoseRateLevel2 = true;
                _isActivateSendButton = false;
            }
            else
            {
                IsVisibleMessageDoseRateLevel2 = false;
                IsVisibleMessageDoseRateLevel1 = false;
                _isActivateSendButton = CumulativeDoseLevel1 < CumulativeDoseLevel2;
            }
            UpdateSendButton();
        }

        public bool IsVisibleMessageCumulativeDoseLevel1
        { 
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVisibleMessageCumulativeDoseLevel2
        { 
            get => GetValue<bool>();
            set => SetValue(value);
        }

        /// <summary>
        /// Mirrors the dose-rate checks for the cumulative pair. When valid, the button follows
        /// DoseRateLevel1 &lt; DoseRateLevel2.
        /// </summary>
        public void VerifyCumulativeDoseEntryLevel1()
        {
            if (CumulativeDoseLevel1 >= CumulativeDoseLevel2)
            {
                IsVisibleMessageCumulativeDoseLevel1 = true;
                _isActivateSendButton = false;
            }
            else
            {
                IsVisibleMessageCumulativeDoseLevel1 = false;
                IsVisibleMessageCumulativeDoseLevel2 = false;
                _isActivateSendButton = DoseRateLevel1 < DoseRateLevel2;
            }
            UpdateSendButton();
        }

        public void VerifyCumulativeDoseEntryLevel2()
        {
            if (CumulativeDoseLevel2 <= CumulativeDoseLevel1)
            {
                IsVisibleMessageCumulativeDoseLevel2 = true;
                _isActivateSendButton = false;
            }
            else
            {
                IsVisibleMessageCumulativeDoseLevel2 = false;
                IsVisibleMessageCumulativeDoseLevel1 = false;
                _isActivateSendButton = DoseRateLevel1 < DoseRateLevel2;
            }
            UpdateSendButton();
        }

        #endregion
    }
}
