/*
 * Drives the NTP option form and sends its value to the sensor over USB. A value of 1 to 256
 * characters enables the send button. Sending disables the button and pushes a fixed frame
 * sequence paced by delays. The sensor's last response then selects a recorded or not-recorded
 * message, after which the button is enabled again. Opacity follows enablement through a change
 * notification. All state lives on the shared singleton instance.
 */
namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels
{
    public class AdditionalOptionsConnectivityVallatraOpViewModel : BaseViewModel
    {
        #region --ADDITIONAL--NTP--Properties--

        /// <summary>
        /// Computed from EnableSendButtonNtp with no backing value: 0.5 when disabled, 1 otherwise.
        /// </summary>
        public double OpacitySendButtonNtp
        {
            get
            {
                if (EnableSendButtonNtp == false)
                {
                    return 0.5;
                }

                return 1;
            }
        }

        public bool EnableSendButtonNtp
        {
            get => GetValue<bool>();

            set
            {
                SetValue(value);
                // OpacitySendButtonNtp has no setter, so without this notification a bound opacity
                // would keep its old value.
                OnPropertyChanged(nameof(OpacitySendButtonNtp));
            }
        }

        /// <summary>
        /// Example: 0 characters disables the button, 256 enables it, 257 disables it. NtpValue
        /// must not be null, because Length is read directly.
        /// </summary>
        public void ActivateButtonNtpSend()
        {
            int length = NtpValue.Length;
            if (length > 0 && length <= 256)
            {
                EnableSendButtonNtp = true;
            }
            else
            {
                EnableSendButtonNtp = false;
            }
        }

        public string NtpValue
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }
        #endregion

        #region --ADDITIONAL--NTP--Functions--

        /// <summary>
        /// The order is frame 222, a 1.5 s wait, the NTP payload, a 1.5 s wait, the response check,
        /// then frame 210 whatever the outcome. Only ResultOfNtp enables the button again.
        /// </summary>
        public async Task SentNtp()
        {
            EnableSendButtonNtp = false;
            await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.Serialize(222));
            await Task.Delay(1500);
            await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.SerializeOptionnalNtp(NtpValue));
            ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_Registration;
            await Task.Delay(1500);
            await ResultOfNtp();
            await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.Serialize(210));
        }

        /// <summary>
        /// Judges success from Sensor.LastTrameResponse as left by the earlier traffic, not from a
        /// reply awaited here. Success sends frame 240, shows the recorded text for 2 s and
        /// refreshes the main view. Failure shows the not-recorded text for 3 s.
        /// </summary>
        private async Task<bool> ResultOfNtp()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(Sensors.Trames.TramesService.Instance.Serialize(240));
                ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_Recorded;
                await Task.Delay(2000);
                EnableSendButtonNtp = true;
                ValidationTextNtp = "";

                Views.ConnectivityViews.ConnectivityVallatraOpViews.ConnectivityVallatraOpMainView.Instance.UpdateAll();
                return await Task.FromResult(true);
            }

            ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_NotRecorded;
            await Task.Delay(3000);
            EnableSendButtonNtp = true;
            ValidationTextNtp = "";
            return await Task.FromResult(false);
        }
        #endregion

        #region --ADDITIONAL--NTP--Tools--
        public string ValidationTextNtp
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        #endregion

        public AdditionalOptionsConnectivityVallatraOpViewModel()
        {

        }

        #region Singleton
        public static AdditionalOptionsConnectivityVallatraOpViewModel Instance { get; } = new();
        #endregion
    }
}
