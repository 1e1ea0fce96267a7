/*
 * Backs the threshold screen for the newer box: editable alert levels 1 and 2, a dose threshold,
 * and a dose duration with its unit, all loaded from VallatraBoxModel when an instance is built.
 * Change handlers set private error flags and call SetErrorUnderInputs, which shows messages and
 * enables or disables sending. SentThresholdToVallatraBox range-checks the entries and builds a
 * MEASURE_THRESHOLD_SETTINGS_RACK frame that sends NaN for groups matching the saved values, then
 * passes it to the session's UsbService. ResultOfThresholdSender then reads the sensor's last
 * answer, reports success or failure, and on success calls UpdateAll on the main parameters view
 * model.
 */
using SolveTia;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Usb;
using SolveTia.Utils.Converters.UnitsConverters;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels
{
    public class ThresholdVallatraBoxViewModel : BaseViewModel
    {
        /// <summary>
        /// The order must match the index tests in VerifyDurationValue and ValuesInSeconds: 0 is
        /// seconds, 1 minutes, 2 hours and 3 days.
        /// </summary>
        public List<string> ListOfDurationUnits =>
            new List<string> { Resources.Strings.AppRes.seconds,
            Resources.Strings.AppRes.minutes,
            Resources.Strings.AppRes.hours,
            Resources.Strings.AppRes.days};

        /// <summary>
        /// Built on first use of the type, so InitEntries reads the model values present at that
        /// moment. Later model changes reach the entries only through another InitEntries call.
        /// </summary>
        public static readonly ThresholdVallatraBoxViewModel Instance = new();
        /// <summary>
        /// These flags are plain fields read only by SetErrorUnderInputs, so changing them has no
        /// effect on screen until that method runs.
        /// </summary>
        private bool _hasErrorAlertDoseLevel1;
        private bool _hasErrorAlertDoseLevel1ValueZero;
        private bool _hasErrorAlertDoseLevel2;
        private bool _hasErrorDuration;
        
        /// <summary>
        /// The *Saved properties are getters over VallatraBoxModel with no stored value, so the
        /// view refreshes them only when their names are raised here.
        /// </summary>
        public void UpdateAll()
        {
            OnPropertyChanged(nameof(AlertDoseLevel1ValueSaved));
            OnPropertyChanged(nameof(AlertDoseLevel2ValueSaved));
            OnPropertyChanged(nameof(DoseEntryValueSaved));
            OnPropertyChanged(nameof(DurationValueSaved));
        }

        public bool EnableSendButton { get; private set; } = true;

        public ThresholdVallatraBoxViewModel()
        {
            InitEntries();
        }

        public void InitEntries()
        {
            AlertDoseLevel1Value = VallatraBoxModel.Instance.Threshold1DoseRate;
            AlertDoseLevel2Value = VallatraBoxModel.Instance.Threshold2DoseRate;
            DoseEntryValue = VallatraBoxModel.Instance.ThresholdDose;
            // Item1 of the converter's result is used as the unit index and Item2 as the value in
            // that unit. The converter is called once for each.
            DurationEntryValue = TimeToMaxUnitConverter.GetValueAndSelectedUnity(VallatraBoxModel.Instance.ThresholdDoseTime).Item2;
            SelectedIndexDuration = TimeToMaxUnitConverter.GetValueAndSelectedUnity(VallatraBoxModel.Instance.ThresholdDoseTime).Item1;
        }

        // Alert Level 1 Value --------------------------
        public float AlertDoseLevel1Value
        {
            get { return GetValue<float>(); }
            set { SetValue(value); }
        }

        public float AlertDoseLevel1ValueSaved
        {
            get
            {
                return VallatraBoxModel.Instance.Threshold1DoseRate;
            }
        }

        /// <summary>
        /// Uses exact float comparisons and checks zero before ordering. Level 1 must be strictly
        /// below level 2, so 10 against 10 is an error, and a valid pair also clears the level-2
        /// flag.
        /// </summary>
        public void AlertDoseLevel1_ValueChanged()
        {
            if (AlertDoseLevel1Value == 0)
            {
                _hasErrorAlertDoseLevel1 = false;
                _hasErrorAlertDoseLevel1ValueZero = true;
            }
            else
            {
                if (AlertDoseLevel1Value >= AlertDoseLevel2Value)
                {
                    _hasErrorAlertDoseLevel1 = true;
                    _hasErrorAlertDoseLevel1ValueZero = false;
                }
                else
                {
                    _hasErrorAlertDoseLevel1ValueZero = false;
                    _hasErrorAlertDoseLevel1 = false;
                    _hasErrorAlertDoseLevel2 = false;
                }
            }
            SetErrorUnderInputs();
        }

        public float AlertDoseLevel2Value
        {
            get { return GetValue<float>(); }
            set
            {
                // Changes of 0.01 or less are dropped: going from 1.000 to 1.005 keeps the old
                // value and raises nothing. Level 1 has no such filter.
                if (Math.Abs(AlertDoseLevel2Value - value) > 0.01)
                {
                    SetValue(value);
                }
            }
        }

        public float AlertDoseLevel2ValueSaved
        {
            get { return VallatraBoxModel.Instance.Threshold2DoseRate; }
        }

        public void AlertDoseLevel2_ValueChanged()
        {
            // Equal values are an error here as well. The valid branch clears the level-1 ordering
            // flag but not the zero flag.
            if (AlertDoseLevel2Value <= AlertDoseLevel1Value)
            {
                _hasErrorAlertDoseLevel2 = true;
            }
            else
            {
                _hasErrorAlertDoseLevel2 = false;
                _hasErrorAlertDoseLevel1 = false;
            }
            SetErrorUnderInputs();
        }


        public float DoseEntryValue
        {
            get { return GetValue<float>(); }
            set
            {
                if (Math.Abs(DoseEntryValue - value) > 0.01)
                {
                    SetValue(value);
                }
            }
        }

        public float DoseEntryValueSaved
        {
            get
            {
                return VallatraBoxModel.Instance.ThresholdDose;
            }
        }
        public int SelectedIndexDuration
        {
            get { return GetValue<int>(); }
            set { SetValue(value); }
        }



        public string DurationValueSaved
        {
            get
            {
                return TimeToMaxUnitConverter.ConvertToMaxUnit(VallatraBoxModel.Instance.ThresholdDoseTime);
            }
        }

        public uint DurationEntryValue
        {
            get { return GetValue<uint>(); }
            set { SetValue(value); }
        }


        /// <summary>
        /// The maximums equal 32 days in each unit (2,764,800 s, 46,080 min, 768 h, 32 d), and the
        /// seconds and minutes minimums both equal 10 minutes (600 s, 10 min). Hours and days have
        /// no minimum, so 0 days passes and is later sent as one day. For each index, the maximum
        /// is checked before the minimum.
        /// </summary>
        public void VerifyDurationValue()
        {
            uint durationValue = DurationEntryValue;
            int itemIndex = SelectedIndexDuration;
            if (itemIndex == 0 && durationValue > 2764800)
            {
                _hasErrorDuration = true;
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_secondes;
            }
            else if (itemIndex == 0 && durationValue < 600)
            {
                _hasErrorDuration = true;
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_secondes_minimum;

            }
            else if (itemIndex == 1 && durationValue > 46080)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_minutes;
                _hasErrorDuration = true;

            }
            else if (itemIndex == 1 && durationValue < 10)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_minutes_minimum;
                _hasErrorDuration = true;

            }
            else if (itemIndex == 2 && durationValue > 768)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_hour;
                _hasErrorDuration = true;

            }
            else if (itemIndex == 3 && durationValue > 32)
            {
                ErrorMessageDuration = Resources.Strings.AppRes.error_message_duration_day;
                _hasErrorDuration = true;
            }
            else
            {
                ErrorMessageDuration = "";
                _hasErrorDuration = false;
            }
            SetErrorUnderInputs();
        }

        /// <summary>
        /// Multiplies in int and then casts to uint; for example, index 3 with a count of 2 gives
        /// 172,800. Indexes outside 1–3 count as seconds.
        /// </summary>
        public uint ValuesInSeconds(int selectedItem, int durationValue)
        {
            uint valueInSeconds;
            switch (selectedItem)
            {
                case 1:
                    valueInSeconds = (uint)(durationValue * 60);
                    break;
                case 2:
                    valueInSeconds = (uint)(durationValue * 60 * 60);
                    break;
                case 3:
                    valueInSeconds = (uint)(durationValue * 60 * 60 * 24);
                    break;
                default:
                    valueInSeconds = (uint)durationValue;
                    break;
            }
            return valueInSeconds;
        }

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

        public void ShowErrorMessageAlertDoseLevel1(string errorMessage)
        {
            ErrorMessageValueAlertDoseLevel1 = errorMessage;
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
        /// Applies a fixed priority: level 1 (ordering before zero), then level 2, then duration.
        /// Each error branch disables sending and returns. Messages are hidden only when no flag is
        /// set, so an earlier message can stay visible while a later error still blocks sending.
        /// </summary>
        private void SetErrorUnderInputs()
        {
            if (_hasErrorAlertDoseLevel1 || _hasErrorAlertDoseLevel1ValueZero)
            {
                if (_hasErrorAlertDoseLevel1)
                {
                    ShowErrorMessageAlertDoseLevel1(Resources.Strings.AppRes.error_level_1);
                }
                else
                {
                    ShowErrorMessageAlertDoseLevel1(Resources.Strings.AppRes.error_level_1_set_0);
                }
                EnableSendButton = false;
                UpdateSendButton();
                return;
            }
            else if (_hasErrorAlertDoseLevel2)
            {
                ShowErrorMessageAlertDoseLevel2();
                EnableSendButton = false;
                UpdateSendButton();
                return;
            }
            else if (_hasErrorDuration)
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

        /// <summary>
        /// Has no backing value, so the view sees a change only when UpdateSendButton raises it.
        /// </summary>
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

        private void UpdateSendButton()
        {
            OnPropertyChanged(nameof(OpacitySendButton));
            OnPropertyChanged(nameof(EnableSendButton));
        }
        public async Task SentThresholdToVallatraBox()
        {
            // The upper bounds are checked before anything is sent. Failing any one of them only
            // sets the too-large text and leaves the button state as it was.
            if (AlertDoseLevel1Value < 50000 && AlertDoseLevel2Value < 50000 && DoseEntryValue < 500000000)
            {
                EnableSendButton = false;
                UpdateSendButton();
                // The cast drops any fraction. A zero count is sent as one unit of the selected
                // kind, so 0 minutes becomes 60 seconds.
                int validMinutes = (int)DurationEntryValue;
                int itemIndex = SelectedIndexDuration;
                uint durationValueInSeconds = validMinutes == 0 ? ValuesInSeconds(itemIndex, 1) : ValuesInSeconds(itemIndex, validMinutes);

                // The frame variant depends on which group differs from the model, using exact
                // float equality and the duration as entered, without the zero-to-one
                // substitution. Every other case falls through to the full frame, including both
                // groups changed and nothing changed.
                if ((AlertDoseLevel1Value != AlertDoseLevel1ValueSaved || AlertDoseLevel2Value != AlertDoseLevel2ValueSaved)
                    && (DoseEntryValue == DoseEntryValueSaved && ((ValuesInSeconds(itemIndex, (int)DurationEntryValue)) == VallatraBoxModel.Instance.ThresholdDoseTime)))
                {
                    //Level 1 et 2 uniquement, Dose à NaN
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)Trame_RIBcommand.MEASURE_THRESHOLD_SETTINGS_RACK, AlertDoseLevel1Value, AlertDoseLevel2Value, float.NaN, durationValueInSeconds));
                }
                else if ((AlertDoseLevel1Value == AlertDoseLevel1ValueSaved && AlertDoseLevel2Value == AlertDoseLevel2ValueSaved)
                    && (DoseEntryValue != DoseEntryValueSaved || ((ValuesInSeconds(itemIndex, (int)DurationEntryValue)) != VallatraBoxModel.Instance.ThresholdDoseTime)))
                {
                    //Dose + durée uniquement, Alert 1 et 2 à NaN
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)Trame_RIBcommand.MEASURE_THRESHOLD_SETTINGS_RACK, float.NaN, float.NaN, DoseEntryValue, durationValueInSeconds));
                }
                else
                {
                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)Trame_RIBcommand.MEASURE_THRESHOLD_SETTINGS_RACK, AlertDoseLevel1Value, AlertDoseLevel2Value, DoseEntryValue, durationValueInSeconds));


                }
                // The 1-second wait comes before the result is read, so ResultOfThresholdSender
                // checks whatever LastTrameResponse holds at that point.
                ValidationText = Resources.Strings.AppRes.alert_registration;
                await Task.Delay(1000);
                await ResultOfThresholdSender();

                
            }
            else
            {
                ValidationText = Resources.Strings.AppRes.riumbox2_threshold_toolarge;
            }
        }

        /// <summary>
        /// Success requires a non-null LastTrameResponse whose IsOK is true. In that case a
        /// MEASURE_CANCEL_SESSION_ANSWER frame is sent and the confirmation shows for 2 seconds;
        /// otherwise the failure text shows for 3 seconds. Both paths re-enable the button that
        /// SentThresholdToVallatraBox disabled and clear the text.
        /// </summary>
        private async Task ResultOfThresholdSender()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {

                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)Trame_RIBcommand.MEASURE_CANCEL_SESSION_ANSWER));
                ValidationText = Resources.Strings.AppRes.seuils_send_validation; 
                await Task.Delay(2000);
                EnableSendButton = true;
                UpdateSendButton();
                ValidationText = "";
                ParameterVallatraBoxMainViewModel.Instance.UpdateAll();
            }
            else
            {
                ValidationText = Resources.Strings.AppRes.seuils_send_not_validation;
                await Task.Delay(3000);
                EnableSendButton = true;
                UpdateSendButton();
                ValidationText = "";
            }
        }
    }

}
