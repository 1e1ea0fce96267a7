/*
 * Exposes the sensor's pairing and Wi-Fi option state for display and sends the Wi-Fi option
 * switch to the sensor. Most properties read VallatraCrnModel or GlobalSession on each get and
 * store nothing, so the view only sees new values when UpdateAll raises their change
 * notifications. UpdateAll also re-syncs the switch from the model. The web URL, optional NTP and
 * Wi-Fi list are shown only when WifiOptionConfiguration is true.
 */
using SolveTia.Appli;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.Trames;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels
{
    /// <summary>
    /// View model of association informations
    /// </summary>
    public class PairingInformationsVallatraCrnViewModel : BaseViewModel
    {
        #region Properties

        public static PairingInformationsVallatraCrnViewModel Instance { get; } = new PairingInformationsVallatraCrnViewModel();

        public PairingInformationsVallatraCrnViewModel()
        {
           
        }

        #endregion

        public string SensorName
        {
            get { return GlobalSession.Instance.Sensor.Name; }
        }

        public bool IsVisibleActivated
        {
            get { return VallatraCrnModel.Instance.WifiOptionConfiguration; }
        }

        /// <summary>
        /// Always the opposite of IsVisibleActivated, so exactly one of the two is visible.
        /// </summary>
        public bool IsVisibleDesactivated
        {
            get { return !VallatraCrnModel.Instance.WifiOptionConfiguration; }
        }

        /// <summary>
        /// Stored switch position, set from WifiOptionConfiguration in UpdateAll; SendOptionWifi
        /// does not change it.
        /// </summary>
        public bool StateOfSwitch
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        public bool IsEnabledSwitch
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }
        /// <summary>
        ///  Send frame
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns></returns>
        public async Task SendOptionWifi(bool enabled)
        {
            // The switch is locked while the frame is in flight and unlocked at the end whether or
            // not the sensor accepted it.
            this.IsEnabledSwitch = false;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWifiOption(enabled));
            await Task.Delay(500);
            // Read after a fixed 500 ms; only an accepted option gets the 0xF0 frame and a
            // main-view refresh, spaced by 1-second pauses.
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
            {
                await Task.Delay(1000);
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
                await Task.Delay(1000);
                ConnectivityVallatraCrnMainView.Instance.UpdateAll();
                await Task.Delay(1000);
            }
            this.IsEnabledSwitch = true;
        }

        public string WebUrl
        {
            get { return VallatraCrnModel.Instance.WebUrl; }
        }

        public bool IsVisibleWebUrl
        {
            get { return VallatraCrnModel.Instance.WifiOptionConfiguration; }
        }

        public string OptionalNtp
        {
            get { return VallatraCrnModel.Instance.OptionalNtp; }
        }

        public bool IsVisibleOptionalNtp
        {
            get { return VallatraCrnModel.Instance.WifiOptionConfiguration; }
        }

        public string ListOfWifis
        {
            // Joins the discovered names with a comma and a space, e.g. A and B give "A, B"; an
            // empty list gives an empty string.
            get { return string.Join(", ", VallatraCrnModel.Instance.ListOfWifis); }
        }

        public bool IsVisibleListOfWifis
        {
            get { return VallatraCrnModel.Instance.WifiOptionConfiguration; }
        }

       

        /// <summary>
        /// Update all properties
        /// </summary>
        public void UpdateAll()
        {
            OnPropertyChanged(nameof(this.SensorName));
            OnPropertyChanged(nameof(this.WebUrl));
            OnPropertyChanged(nameof(this.IsVisibleWebUrl));
            OnPropertyChanged(nameof(this.OptionalNtp));
            OnPropertyChanged(nameof(this.IsVisibleOptionalNtp));
            OnPropertyChanged(nameof(this.ListOfWifis));
            OnPropertyChanged(nameof(this.IsVisibleListOfWifis));
            OnPropertyChanged(nameof(this.IsVisibleActivated));
            OnPropertyChanged(nameof(this.IsVisibleDesactivated));
            // Also re-enables the switch and copies the model's option into StateOfSwitch, so a
            // refresh overrides whatever position the user left.
            this.IsEnabledSwitch = true;
            this.StateOfSwitch = VallatraCrnModel.Instance.WifiOptionConfiguration;
        }
    }
}
