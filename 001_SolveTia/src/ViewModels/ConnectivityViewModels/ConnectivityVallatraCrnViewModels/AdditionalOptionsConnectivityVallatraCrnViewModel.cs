/*
 * Drives the extra-options panel for the Vallatra CRN sensor, which sends a data restitution
 * period and an optional NTP server over USB and reports whether the sensor accepted them. Both
 * send methods work the same way: they disable their button, send a serialized frame through
 * GlobalSession's USB service, show a pending message, wait a fixed time, then read the sensor's
 * LastTrameResponse. On success they send a further 0xF0 frame, show a confirmation and refresh
 * ConnectivityVallatraCrnMainView; otherwise they show an error. Either way the message is cleared
 * and the button re-enabled after a delay, and each button's opacity follows its enabled flag.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.Trames;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels
{
    public class AdditionalOptionsConnectivityVallatraCrnViewModel : BaseViewModel
    {
        #region Properties

        public static AdditionalOptionsConnectivityVallatraCrnViewModel Instance { get; } = new AdditionalOptionsConnectivityVallatraCrnViewModel();

        #endregion Properties

        #region IsVisible

        /// <summary>
        /// Show Datas period restitution
        /// </summary>
        public bool IsVisibleDatasRestitution
        {
            // Read from the stored settings on every get, so bindings only see a change after
            // UpdateVisibilityOfDatasRestitution raises the notification.
            get
            {
                return AppSettings.Select().IsInternalLicense;
            }
        }

        public void UpdateVisibilityOfDatasRestitution()
        {
            OnPropertyChanged(nameof(IsVisibleDatasRestitution));
        }

        #endregion IsVisible

        #region Commands

        /// <summary>
        /// NTP sending starts disabled until ActivateButtonNtpSend accepts the NtpValue; the
        /// restitution button starts enabled.
        /// </summary>
        public AdditionalOptionsConnectivityVallatraCrnViewModel()
        {
            this.EnableSendButtonNtp = false;
            this.EnableSendDatasRestitutionsButton = true;
        }

        #endregion Commands

        #region Period restitution

        /// <summary>
        /// Opacity of buttons
        /// </summary>
        public double OpacityDatasRestitutionsSendButton
        {
            // Has no backing value: it is computed from EnableSendDatasRestitutionsButton, 0.5
            // when disabled and 1 otherwise, which is why that property's setter also raises this
            // one's change.
            get
            {
                if (this.EnableSendDatasRestitutionsButton == false)
                    return 0.5;
                return 1;
            }

        }

        /// <summary>
        /// Activate send button for Datas restitution
        /// </summary>
        public bool EnableSendDatasRestitutionsButton
        {
            get { return GetValue<bool>(); }
            // Raising the opacity change here is what keeps the button's look in step with its
            // enabled state.
            set
            {
                SetValue<bool>(value);
                OnPropertyChanged(nameof(OpacityDatasRestitutionsSendButton));
            }
        }

        /// <summary>
        /// Index duration picker
        /// </summary>
        public int SelectedIndexDuration
        {
            // Picker index read by ValuesInSeconds: 1 is minutes, 2 hours, 3 days, and any other
            // index, including 0, counts as seconds.
            get { return GetValue<int>(); }
            set { SetValue<int>(value); }
        }

        /// <summary>
        /// Duration value entry value
        /// </summary>
        public uint DurationEntryValue
        {
            // Number of units typed by the user; SentRestitutionsDatas treats 0 as 1 unit.
            get { return GetValue<uint>(); }
            set { SetValue<uint>(value); }
        }

        /// <summary>
        /// Send Datas restitution
        /// </summary>
        /// <returns></returns>
        public async Task SentRestitutionsDatas()
        {
            // Disabling first keeps a second send from starting; only ResultOfPeriodRestitution
            // turns the button back on.
            this.EnableSendDatasRestitutionsButton = false;
            int entryValue = (int)this.DurationEntryValue;
            int selectedItem = this.SelectedIndexDuration;
            // An entry of 0 falls back to 1 unit, e.g. index 2 with entry 0 gives 1 × 3600 = 3600
            // seconds, while index 1 with entry 5 gives 300.
            ushort durationConvertedInSeconds = entryValue == 0 ? this.ValuesInSeconds(selectedItem, 1) : this.ValuesInSeconds(selectedItem, entryValue);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeTrameVallatraWebPeriodRestitutions(202, durationConvertedInSeconds));
            this.ValidationTextRestitution = AppRes.RestitutionsDatas_Alert_Registration;
            // The sensor's answer is not awaited directly: after a fixed 1 second the check reads
            // whatever LastTrameResponse the session holds.
            await Task.Delay(1000);
            await ResultOfPeriodRestitution();
        }

        /// <summary>
        /// Result of send frame
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ResultOfPeriodRestitution()
        {
            // Frame is validated
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                // The 0xF0 frame is only sent once the sensor has accepted the period, and before
                // the confirmation is shown.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
                this.ValidationTextRestitution = AppRes.RestitutionsDatas_Alert_Registered;
                await Task.Delay(2000);
                this.EnableSendDatasRestitutionsButton = true;
                this.ValidationTextRestitution = "";
                // Refreshes the main view so it reflects the new sensor settings; the error branch
                // skips this.
                ConnectivityVallatraCrnMainView.Instance.UpdateAll();
                return await Task.FromResult(true);
            }
            // Error 
            else
            {
                // Covers both a missing response and one whose IsOK is false; the error text stays
                // 3 seconds, longer than the 2-second success message.
                this.ValidationTextRestitution = AppRes.RestitutionsDatas_Alert_NotRegistered;
                await Task.Delay(3000);
                this.EnableSendDatasRestitutionsButton = true;
                this.ValidationTextRestitution = "";
                return await Task.FromResult(false);

            }
        }

        /// <summary>
        /// Converts the values into seconds
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <param name="durationValue"></param>
        /// <returns></returns>
        public ushort ValuesInSeconds(int selectedItem, int durationValue)
        {
            ushort durationConvertedInSeconds;
            switch (selectedItem)
            {
                // Each case multiplies the unit count and casts to ushort, so the result only
                // holds up to 65535 seconds; e.g. 30 minutes gives 1800.
                case 1: durationConvertedInSeconds = (ushort)(durationValue * 60); break; // Minute    
                case 2: durationConvertedInSeconds = (ushort)(durationValue * 3600); break; // Hour
                case 3: durationConvertedInSeconds = (ushort)(durationValue * 86400); break; // Day
                default: durationConvertedInSeconds = (ushort)durationValue; break; // Second    
            }
            return durationConvertedInSeconds;
        }

        /// <summary>
        /// Confirmation text of send Datas
        /// </summary>
        public string ValidationTextRestitution
        {
            // Status message bound to the view; both result paths reset it to an empty string once
            // their delay ends.
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        #endregion Period restitution

        #region Ntp

        /// <summary>
        /// Opacity of buttons
        /// </summary>
        public double OpacitySendButtonNtp
        {
            // Same derived opacity rule as the restitution button, driven by EnableSendButtonNtp.
            get
            {
                if (this.EnableSendButtonNtp == false)
                    return 0.5;
                return 1;
            }

        }

        /// <summary>
        /// Active send button ntp
        /// </summary>
        public bool EnableSendButtonNtp
        {
            get { return GetValue<bool>(); }
            set
            {
                SetValue<bool>(value);
                OnPropertyChanged(nameof(OpacitySendButtonNtp));
            }
        }

        /// <summary>
        /// Enables sending only for an NtpValue of 1 to 256 characters; an empty entry or a longer
        /// one, e.g. 257 characters, disables it.
        /// </summary>
        public void ActivateButtonNtpSend()
        {
            if (this.NtpValue.Length > 0 && this.NtpValue.Length <= 256)
            {
                this.EnableSendButtonNtp = true;
            }
            else
            {
                this.EnableSendButtonNtp = false;
            }
        }

        /// <summary>
        /// Entry value to Ntp
        /// </summary>
        public string NtpValue
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        /// <summary>
        /// Send Ntp value
        /// </summary>
        /// <returns></returns>
        public async Task SentNtp()
        {
            // Same sequence as SentRestitutionsDatas, except that the NtpValue text goes out as
            // typed and the wait before checking the response is 3 seconds.
            this.EnableSendButtonNtp = false;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeOptionnalNtp(this.NtpValue));
            this.ValidationTextNtp = AppRes.NtpOptionnal_Alert_Registration;
            await Task.Delay(3000);
            await ResultOfNtp();
        }

        /// <summary>
        /// Result of send frame
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ResultOfNtp()
        {
            // Frame is validated
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
                this.ValidationTextNtp = AppRes.NtpOptionnal_Alert_Recorded;
                await Task.Delay(2000);
                this.EnableSendButtonNtp = true;
                this.ValidationTextNtp = "";
                // Only the accepted branch refreshes the main view; a rejected NTP value leaves it
                // unchanged.
                ConnectivityVallatraCrnMainView.Instance.UpdateAll();
                return await Task.FromResult(true);
            }
            // Error 
            else
            {
                this.ValidationTextNtp = AppRes.NtpOptionnal_Alert_NotRecorded;
                await Task.Delay(3000);
                this.EnableSendButtonNtp = true;
                this.ValidationTextNtp = "";
                return await Task.FromResult(false);
            }
        }

        /// <summary>
        /// Confirmation of send ntp server
        /// </summary>
        public string ValidationTextNtp
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        #endregion Ntp
    }
}
