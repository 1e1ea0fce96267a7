/*
 * Backs an alert-threshold screen for the older box model. It holds editable values for two alert
 * dose levels, a dose threshold and a duration with its unit picker, validates them as they
 * change, and writes them to the device. Each *_ValueChanged handler and VerifyDurationValue sets
 * private error flags and then calls SetErrorUnderInputs, which turns those flags into visible
 * messages and the send-button state. The *Saved properties read the model's BOldSettings, and
 * AfficheSeuil copies those settings into the entries. SendDataOnClick fills the model's outgoing
 * settings, writes them and refreshes the saved values, while SetValidationMessage turns its
 * progress flags into text.
 */
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Sensors.Usb;
using SolveTia.Sensors.Old.VallatraBoxOld;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels
{
    public class AlertThresholdRiumboxOldViewModel : BaseViewModel
    {
        /// <summary>
        /// These error flags are plain fields with no change notification, and only
        /// SetErrorUnderInputs reads them, so a change reaches the screen only when that method
        /// runs.
        /// </summary>
        bool HasErrorAlertDoseLevel1;
        bool HasErrorAlertDoseLevel1ValueZero;
        bool HasErrorAlertDoseLevel2;
        bool HasErrorDuration;
        /// <summary>
        /// IsValidMessageShow and IsValidation are set by SendDataOnClick and read only by
        /// SetValidationMessage, so their state reaches ValidationText only when SetVallatraBox or
        /// SetValidationMessage is called.
        /// </summary>
        bool IsValidMessageShow;
        bool IsValidation;

        public static AlertThresholdRiumboxOldViewModel Instance { get; } = new AlertThresholdRiumboxOldViewModel();

        /// <summary>
        /// Starts true, so the button is usable before any validation has run; it changes only
        /// inside this class and is announced through UpdateSendButton.
        /// </summary>
        public bool EnableSendButton { get; private set; } = true;

        public AlertThresholdRiumboxOldViewModel()
        {
            SelectedIndexDuration = 0;
        }
        /// <summary>
        /// The *Saved getters compute their result from the model and store nothing, so the view
        /// refreshes them only when their names are raised here after a send.
        /// </summary>
        private void UpdateValuesSaved()
        {
            OnPropertyChanged(nameof(AlertDoseLevel1ValueSaved));
            OnPropertyChanged(nameof(AlertDoseLevel2ValueSaved));
            OnPropertyChanged(nameof(DoseEntryValueSaved));
            OnPropertyChanged(nameof(DurationValueSaved));
        }

        // Alert Level 1 Value --------------------------
        public double AlertDoseLevel1Value
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Returns 0 instead of a device value when the active old sensor is not this model
        /// instance or BOldSettings is null.
        /// </summary>
        public double AlertDoseLevel1ValueSaved
        {
            get
            {
                if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance && VallatraBoxOldModel.Instance.BOldSettings != null)
                {
                    return VallatraBoxOldModel.Instance.BOldSettings.TH1;
                }
                return 0;
            }
            set { SetValue(value); }
        }


        /// <summary>
        /// Zero is checked before ordering, so a zero level 1 sets only the zero flag. Otherwise
        /// level 1 must be strictly below level 2, so 5 against 5 sets the ordering error. A valid
        /// pair also clears the level-2 flag, because the same pair then satisfies that check too.
        /// </summary>
        public void AlertDoseLevel1_ValueChanged()
        {
            if (Convert.ToDouble(AlertDoseLevel1Value) == 0)
            {
                HasErrorAlertDoseLevel1 = false;
                HasErrorAlertDoseLevel1ValueZero = true;
            }
            else
            {
                if (Convert.ToDouble(AlertDoseLevel1Value) >= Convert.ToDouble(AlertDoseLevel2Value))
                {
                    HasErrorAlertDoseLevel1 = true;
                    HasErrorAlertDoseLevel1ValueZero = false;
                }
                else
                {
                    HasErrorAlertDoseLevel1ValueZero = false;
                    HasErrorAlertDoseLevel1 = false;
                    HasErrorAlertDoseLevel2 = false;
                }
            }
            SetErrorUnderInputs();

        }


        // Alert Level 2 Value ---------------------------------------

        public double AlertDoseLevel2Value
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double AlertDoseLevel2ValueSaved
        {
            get
            {
                if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance && VallatraBoxOldModel.Instance.BOldSettings != null)
                {
                    return VallatraBoxOldModel.Instance.BOldSettings.TH2;
                }
                return 0;
            }
            set { SetValue(value); }
        }
        public void AlertDoseLevel2_ValueChanged()
        {

            // Equal values count as an error, matching the strict ordering in
            // AlertDoseLevel1_ValueChanged. The valid branch clears the level-1 ordering flag but
            // leaves the zero flag unchanged.
            if (Convert.ToDouble(AlertDoseLevel2Value) <= Convert.ToDouble(AlertDoseLevel1Value))
            {
                HasErrorAlertDoseLevel2 = true;
            }
            else
            {
                HasErrorAlertDoseLevel2 = false;
                HasErrorAlertDoseLevel1 = false;
            }
            SetErrorUnderInputs();
        }


        // Dose Entry
        public double DoseEntryValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        public double DoseEntryValueSaved
        {
            get
            {
                if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance && VallatraBoxOldModel.Instance.BOldSettings != null)
                {
                    return VallatraBoxOldModel.Instance.BOldSettings.DoseTh;
                }
                return 0;
            }
            set { SetValue(value); }
        }


        public int SelectedIndexDuration
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Reading this getter has side effects: ConvertToMaxUnit overwrites DurationEntryValue and
        /// SelectedIndexDuration. The seconds are taken from boxSettingsToSend, while the guard
        /// checks BOldSettings.
        /// </summary>
        public string DurationValueSaved
        {
            get
            {
                if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance && VallatraBoxOldModel.Instance.BOldSettings != null)
                {
                    return " : " + ConvertToMaxUnit(VallatraBoxOldModel.Instance.boxSettingsToSend.DoseDuration);
                }
                return "";
            }
            set { SetValue(value); }
        }


        public double DurationEntryValue
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Picks the largest unit that divides the seconds exactly, testing days first, and writes
        /// the value and picker index into the entry fields. For example, 7200 gives day = 0.083
        /// (not whole) and hour = 2, so the entry becomes 2, the index 2, and the text 2 followed
        /// by the hours string. A value of 90 falls through to seconds, and 0 is whole in every
        /// unit, so it yields 0 days with index 3.
        /// </summary>
        public string ConvertToMaxUnit(double ValueInSeconds)
        {
            var minutes = ValueInSeconds / 60;
            var hour = ValueInSeconds / 3600;
            var day = ValueInSeconds / 86400;
            if ((day % 1) == 0)
            {
                DurationEntryValue = day;
                SelectedIndexDuration = 3;
                return day + " " + Resources.Strings.AppRes.days;
            }
            else if ((hour % 1) == 0)
            {
                DurationEntryValue = hour;
                SelectedIndexDuration = 2;
                return hour + " " + Resources.Strings.AppRes.hours;
            }
            else if ((minutes % 1) == 0)
            {
                DurationEntryValue = minutes;
                SelectedIndexDuration = 1;
                return minutes + " minutes";
            }
            else
            {
                DurationEntryValue = ValueInSeconds;
                SelectedIndexDuration = 0;
                return ValueInSeconds + " " + Resources.Strings.AppRes.seconds;
            }

        }

        /// <summary>
        /// Every cap equals 32 days in the selected unit: 2,764,800 s, 46,080 min, 768 h or 32 d.
        /// Values at or below the cap pass, there is no minimum, and an index outside 0–3 always
        /// passes. No visibility flag exists for this error, so the view shows ErrorMessageDuration
        /// directly.
        /// </summary>
        public void VerifyDurationValue()
        {
            var durationValue = DurationEntryValue;
            int itemIndex = SelectedIndexDuration;
            if (itemIndex == 0 && durationValue > 2764800)
            {
                HasErrorDuration = true;
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_secondes;
            }
            else if (itemIndex == 1 && durationValue > 46080)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_minutes;
                HasErrorDuration = true;

            }
            else if (itemIndex == 2 && durationValue > 768)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_hour;
                HasErrorDuration = true;

            }
            else if (itemIndex == 3 && durationValue > 32)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_day;
                HasErrorDuration = true;

            }
            else
            {
                ErrorMessageDuration = "";
                HasErrorDuration = false;

            }
            SetErrorUnderInputs();

        }

        /// <summary>
        /// The order must match the indexes used by ConvertToMaxUnit, VerifyDurationValue and
        /// ValuesInSeconds: 0 is seconds, 1 minutes, 2 hours and 3 days. A new list is built on
        /// each read.
        /// </summary>
        public List<string> DurationPickerItems =>
            new List<string> { Resources.Strings.AppRes.AlertThresholdVallatraBoxOldView_Picker_Seconds,
            Resources.Strings.AppRes.AlertThresholdVallatraBoxOldView_Picker_Minutes,
            Resources.Strings.AppRes.AlertThresholdVallatraBoxOldView_Picker_Hours,
            Resources.Strings.AppRes.AlertThresholdVallatraBoxOldView_Picker_Days};

        // Visibility Error Messages
        public bool IsVisibleErrorMessageAlertDoseLevel1
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string ErrorMessageValueAlertDoseLevel1
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public void ShowErrorMessageAlertDoseLevel1(string ErrorMessage)
        {
            ErrorMessageValueAlertDoseLevel1 = ErrorMessage;
            IsVisibleErrorMessageAlertDoseLevel1 = true;
        }

        public void DisableErrorMessageAlertDoseLevel1()
        {
            IsVisibleErrorMessageAlertDoseLevel1 = false;
        }



        public bool IsVisibleErrorMessageAlertDoseLevel2
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public void ShowErrorMessageAlertDoseLevel2()
        {
            IsVisibleErrorMessageAlertDoseLevel2 = true;
        }

        public void DisableErrorMessageAlertDoseLevel2()
        {
            IsVisibleErrorMessageAlertDoseLevel2 = false;
        }

        public string ErrorMessageDuration
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }


        /// <summary>
        /// Applies one error state in a fixed priority: level 1 (ordering before zero), then level
        /// 2, then duration. Each error branch disables sending and returns. Messages are hidden
        /// only in the all-clear branch, so a shown level-1 message stays visible while a
        /// lower-priority error keeps the button off.
        /// </summary>
        private void SetErrorUnderInputs()
        {
            if (HasErrorAlertDoseLevel1 || HasErrorAlertDoseLevel1ValueZero)
            {
                if (HasErrorAlertDoseLevel1)
                {
                    ShowErrorMessageAlertDoseLevel1(Resources.Strings.AppRes.error_level_1);

                }
                else if (HasErrorAlertDoseLevel1ValueZero)
                {
                    ShowErrorMessageAlertDoseLevel1(Resources.Strings.AppRes.error_level_1_set_0);

                }

                EnableSendButton = false;
                UpdateSendButton();
                return;
            }
            else if (HasErrorAlertDoseLevel2)
            {
                ShowErrorMessageAlertDoseLevel2();
                EnableSendButton = false;
                UpdateSendButton();
                return;
            }
            else if (HasErrorDuration)
            {
                EnableSendButton = false;
                UpdateSendButton();
                return;
            }
            else
            {
                EnableSendButton = true;
                UpdateSendButton();
                DisableErrorMessageAlertDoseLevel1();
                DisableErrorMessageAlertDoseLevel2();
            }


        }

        public double OpacitySendButton
        {
            get
            {
                if (!EnableSendButton)
                {
                    return 0.5;
                }
                else
                {
                    return 1;
                }
            }
        }

        public string ValidationText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public void UpdateSendButton()
        {
            OnPropertyChanged(nameof(OpacitySendButton));
            OnPropertyChanged(nameof(EnableSendButton));
        }

        /// <summary>
        /// Converts a count in the picker's unit to seconds with int arithmetic; for example, index
        /// 2 with a count of 3 gives 3 × 3600 = 10,800. Any index other than 1–3 treats the count
        /// as seconds.
        /// </summary>
        public int ValuesInSeconds(int SelectedItem, int DurationValue)
        {
            int valueInSeconds;
            switch (SelectedItem)
            {
                case 1:
                    valueInSeconds = (DurationValue * 60);
                    break;
                case 2:
                    valueInSeconds = (DurationValue * 60 * 60);
                    break;
                case 3:
                    valueInSeconds = (DurationValue * 60 * 60 * 24);
                    break;
                default:
                    valueInSeconds = DurationValue;
                    break;
            }
            return valueInSeconds;
        }
        /// <summary>
        /// Runs only when the active old sensor equals this model's instance. It sets the
        /// in-progress flag, copies the entries (rounded to 4 decimals) and the duration into
        /// boxSettingsToSend, writes the threshold frame, raises the success flag, waits, queries
        /// the box again, and then raises the *Saved properties.
        /// </summary>
        public async Task SendDataOnClick()
        {
            if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
            {
                IsValidation = true;
                // The cast drops any fraction, so 2.7 becomes 2. A count that truncates to 0 is
                // sent as one unit of the selected kind, so 0 minutes becomes 60 seconds.
                var validMinutes = (int)DurationEntryValue;
                int itemIndex = SelectedIndexDuration;
                var durationValueInSeconds = validMinutes == 0 ? ValuesInSeconds(itemIndex, 1) : ValuesInSeconds(itemIndex, validMinutes);

                VallatraBoxOldModel.Instance.boxSettingsToSend.TH1 = Math.Round((double)AlertDoseLevel1Value, 4);
                VallatraBoxOldModel.Instance.boxSettingsToSend.TH2 = Math.Round((double)AlertDoseLevel2Value, 4);
                VallatraBoxOldModel.Instance.boxSettingsToSend.DoseTh = Math.Round((double)DoseEntryValue, 4);
                VallatraBoxOldModel.Instance.boxSettingsToSend.DoseDuration = durationValueInSeconds;

                await GlobalSession.Instance.GlobalOldSensor.WriteOnDevice(VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSendSeuil(), false, false);
                IsValidation = false;
                IsValidMessageShow = true;
                // IsValidMessageShow is true only during this 2-second wait, so
                // SetValidationMessage must run within it for the success text to appear.
                await Task.Delay(2000);
                await VallatraBoxOldModel.Instance.UsbVallatraBoxOld.SendInformationsVallatraBox();
                UpdateValuesSaved();
                IsValidMessageShow = false;
            }
        }

        public void ShowValidationMessage()
        {
            ValidationText = Resources.Strings.AppRes.seuils_send_validation;
        }

        public void DisableValidationMessage()
        {
            ValidationText = "";
        }

        /// <summary>
        /// The in-progress text takes priority over the success text. Both branches disable the
        /// button, but only the in-progress branch raises UpdateSendButton, and the idle branch
        /// clears the text without touching the button.
        /// </summary>
        public void SetValidationMessage()
        {
            if (IsValidation)
            {
                EnableSendButton = false;
                ValidationText = Resources.Strings.AppRes.alert_registration;
                UpdateSendButton();
            }
            else if (IsValidMessageShow)
            {
                EnableSendButton = false;
                ShowValidationMessage();
            }
            else
            {
                DisableValidationMessage();
            }

        }

        /// <summary>
        /// The order matters: SetErrorUnderInputs and VerifyDurationValue first settle
        /// EnableSendButton from the input flags, and then SetValidationMessage can force it false
        /// while a send is running or its result is shown.
        /// </summary>
        public void SetVallatraBox()
        {

            // Set errors messages
            SetErrorUnderInputs();
            VerifyDurationValue();
            SetValidationMessage();
        }

        /// <summary>
        /// Copies BOldSettings into the entries, rounding the levels and dose to 4 decimals and the
        /// duration to 2, then lets ConvertToMaxUnit set the duration entry and unit. Each value
        /// passes through ToString and VallatraBoxOldConverter.StringToDouble before rounding.
        /// Nothing changes while BOldSettings is null.
        /// </summary>
        public void AfficheSeuil()
        {
            if (VallatraBoxOldModel.Instance.BOldSettings != null)
            {
                double doseDuration = Math.Round(VallatraBoxOldConverter.StringToDouble(VallatraBoxOldModel.Instance.BOldSettings.DoseDuration.ToString()), 2);
                AlertDoseLevel1Value = Math.Round(VallatraBoxOldConverter.StringToDouble(VallatraBoxOldModel.Instance.BOldSettings.TH1.ToString()), 4);
                AlertDoseLevel2Value = (Math.Round(VallatraBoxOldConverter.StringToDouble(VallatraBoxOldModel.Instance.BOldSettings.TH2.ToString()), 4));
                DoseEntryValue = Math.Round(VallatraBoxOldConverter.StringToDouble(VallatraBoxOldModel.Instance.BOldSettings.DoseTh.ToString()), 4);
                if (VallatraBoxOldModel.Instance.BOldSettings.DoseDuration.ToString() != null)
                {
                    ConvertToMaxUnit(doseDuration);
                }
                else
                {
                    DurationEntryValue = 180;
                }
            }
        }
    }
}
