/*
 * Manages the app's stored list of Wi-Fi networks for the Vallatra CRN sensor and sends the
 * checked ones to it over USB. AddSolveTiaWifis validates the SSID and password entries, builds a
 * WifiNetwork, keeps the stored list at 20 networks at most, and persists the new one. The delete
 * and modify handlers find a network by the SSID carried in the pressed button's CommandParameter.
 * VerifyIsWifisCanBeSent enables the send button only when 1 to 10 networks are checked.
 * SendToSensor serializes the checked networks, waits, reads the sensor's last response, and on
 * success refreshes this view model and PairingInformationsVallatraCrnViewModel. ListOfNetworks
 * separately exposes the networks that the sensor model reports.
 */
using SolveTia.Datas.Networks;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.Trames;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;
using Syncfusion.Maui.Buttons;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels
{
    public class NetworkVallatraCrnViewModel : BaseViewModel
    {
        public static NetworkVallatraCrnViewModel Instance { get; } = new NetworkVallatraCrnViewModel();

        /// <summary>
        /// The persisted networks are loaded at construction; UpdateListOfSolveTiaWifiNetwork
        /// reloads them later by replacing the whole collection.
        /// </summary>
        public NetworkVallatraCrnViewModel()
        {
            this.SolveTiaListOfNetworks = WifiNetwork.Select();
        }
        /// <summary>
        /// Optional login; when it is non-empty, AddSolveTiaWifis uses the three-argument
        /// WifiNetwork constructor and also copies it into Username.
        /// </summary>
        public string LoginValue
        {
            get
            {
                return GetValue<string>(); 
            }
            set 
            { 
                SetValue<string>(value); 
            }
        }
        
        /// <summary>
        /// Optional identity copied into the new network's Identity, with null stored as an empty
        /// string.
        /// </summary>
        public string IdentityValue 
        {
            
            get
            {
                return GetValue<string>(); 
            }
            set
            {
                SetValue<string>(value);
            } 
        }

        /// <summary>
        /// Status message shown near the send button; SendToSensor and VerifyIsWifisCanBeSent write
        /// it.
        /// </summary>
        public string ValidationText
        {

            get
            {
                return GetValue<string>();
            }
            set
            {
                SetValue<string>(value);

            }
        }

        /// <summary>
        /// Add a SolveTia wifi network to list
        /// </summary>
        public void AddSolveTiaWifis()
        {
            //Verify ssid
                this.SsidHasError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(this.SsidValue).Item1;
                // Each validator returns a tuple: Item1 says whether the value is rejected and
                // Item2 is the message to show.
                this.SsidError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(this.SsidValue).Item2;

            // No error on ssid
            if (!this.SsidHasError)
            {
                //Verify password
                this.PasswordHasError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(this.PasswordValue).Item1;
                // The password is only validated when the SSID passes, so with a bad SSID
                // PasswordHasError keeps its previous value; the SSID error alone still blocks
                // creation below.
                this.PasswordError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(this.PasswordValue).Item2;
            }

            // Creation of the network
            if (!this.SsidHasError && !this.PasswordHasError)
            {
                //Create new wifi
                WifiNetwork wifiNetwork;
                // Constructor choice: a login wins even with an empty password; without a login,
                // an empty password gives an SSID-only network, otherwise SSID plus password.
                if (!string.IsNullOrEmpty(this.LoginValue))
                {
                    wifiNetwork = new WifiNetwork(this.SsidValue, this.PasswordValue, this.LoginValue);
                }
                else if (string.IsNullOrEmpty(this.PasswordValue))
                {
                    wifiNetwork = new WifiNetwork(this.SsidValue);
                }
                else
                {
                    wifiNetwork = new WifiNetwork(this.SsidValue, this.PasswordValue);
                }
                wifiNetwork.Username = this.LoginValue ?? "";
                wifiNetwork.Identity = this.IdentityValue ?? "";

                // If the number of networks is >= 20, remove the older network
                if (this.SolveTiaListOfNetworks.Count() >= 20)
                {
                    // The first item in the collection is treated as the oldest, so with 20 stored
                    // networks it is removed from the list and from storage before the new one is
                    // inserted, leaving 20.
                    WifiNetwork firstWifi = this.SolveTiaListOfNetworks.First();
                    this.SolveTiaListOfNetworks.Remove(firstWifi);
                    firstWifi.Delete();
                }
                // Insert new wifi
                wifiNetwork.Insert();
                // Inserted in storage first, then appended at the end of the collection, which
                // keeps the newest network last for the limit above.
                this.SolveTiaListOfNetworks.Add(wifiNetwork);

                // Reset fields
                this.SsidValue = "";
                this.PasswordValue = "";
                this.LoginValue = "";
                this.IdentityValue = "";
                this.SsidHasError = false;
                this.PasswordHasError = false;
                // Re-evaluates the send button against the checked networks now that the list has
                // changed.
                VerifyIsWifisCanBeSent();
            }
        }

        /// <summary>
        /// Delete a SolveTia wifi network
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeleteWifiNetwork(object sender, EventArgs e)
        {
            // The sender must be the SfButton whose CommandParameter holds the network's SSID; the
            // first network with that SSID is removed from the collection and deleted from
            // storage.
            SfButton button = (SfButton)sender;
            string SSID = button.CommandParameter.ToString();
            WifiNetwork? wifi = this.SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == SSID);
            this.SolveTiaListOfNetworks.Remove(wifi);
            wifi.Delete();
            VerifyIsWifisCanBeSent();
            this.SolveTiaListOfNetworks.Remove(wifi);
        }

        /// <summary>
        /// Modify a wifi network
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ModifyWifiNetwork(object sender, EventArgs e)
        {
            SfButton button = (SfButton)sender;
            // Looks the network up the same way as DeleteWifiNetwork and hands it to the shared
            // modification pop-up.
            WifiNetwork? wifi = this.SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == button.CommandParameter.ToString());
            ConnectivityViewModels.ConnectivityPopUpViewModels.NetworkModificationPopUpViewModel.Instance.ShowPopUp(wifi);
        }

        #region SSID

        /// <summary>
        /// Error of ssid
        /// </summary>
        public string SsidError
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        /// <summary>
        /// Ssid value in the entry
        /// </summary>
        public string SsidValue
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        /// <summary>
        /// Ssid has an error
        /// </summary>
        public bool SsidHasError
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        #endregion SSID

        #region Password

        /// <summary>
        /// Error of password
        /// </summary>
        public string PasswordError
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        /// <summary>
        /// Password has an error
        /// </summary>
        public bool PasswordHasError
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        /// <summary>
        /// Password value in the entry
        /// </summary>
        public string PasswordValue
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        #endregion Password

        /// <summary>
        /// List of wifi networks
        /// </summary>
        public ObservableCollection<WifiNetwork> SolveTiaListOfNetworks
        {
            get { return GetValue<ObservableCollection<WifiNetwork>>(); }
            set { SetValue<ObservableCollection<WifiNetwork>>(value); }
        }

        /// <summary>
        /// Update the list of wifi networks
        /// </summary>
        public void UpdateListOfSolveTiaWifiNetwork()
        {
            this.SolveTiaListOfNetworks = WifiNetwork.Select();
        }


        #region Networks discovered

        /// <summary>
        /// Networks as reported by VallatraCrnModel, not the app's stored list; this is read on
        /// each get, so the view updates only when UpdateAll raises the change.
        /// </summary>
        public List<string> ListOfNetworks
        {
            get
            {
                return  VallatraCrnModel.Instance.ListOfWifis; 
            }
        }

        public void UpdateAll()
        {
            OnPropertyChanged(nameof(ListOfNetworks));;
        }
        #endregion Networks discovered

        # region Send to sensor

        /// <summary>
        /// Send Solvetia wifi networks to sensor
        /// </summary>
        public async void SendToSensor()
        {
            // Collects the checked networks in collection order; this list supplies both the count
            // and the contents that are serialized.
            List<WifiNetwork> wifis = new List<WifiNetwork>();
            for (int i= 0; i < this.SolveTiaListOfNetworks.Count(); i++)
            {
                if (this.SolveTiaListOfNetworks[i].IsCheck)
                {
                    
                    wifis.Add(SolveTiaListOfNetworks[i]);
                }
            }

            // The button stays disabled from here until one of the two result branches re-enables
            // it.
            DisableSendButton();
            ValidationText = AppRes.wifi_registration;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWifis(178, wifis.Count, wifis));
            await Task.Delay(2000);
           

            // Success is judged from the sensor's LastTrameResponse after the fixed 2-second wait:
            // it must exist and have IsOK set.
            if (ResultOfWifis().Result)
            {
                ValidationText =AppRes.wifi_send_validation;
                // The 0xF0 frame follows only an accepted list, and both view models are refreshed
                // once it has been sent.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
                await Task.Delay(2000);
                this.UpdateAll();
                PairingInformationsVallatraCrnViewModel.Instance.UpdateAll();
                ValidationText = "";
                EnableSendButton();
            }
            else
            {
                ValidationText = AppRes.impossible_save_wifi;
                await Task.Delay(2000);
                ValidationText = "";
                EnableSendButton();
            }
        }

        /// <summary>
        /// Result of the frame exchange
        /// </summary>
        /// <returns></returns>
        private async Task<bool> ResultOfWifis()
        {
            return await Task.FromResult(GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true);
        }

        /// <summary>
        /// With no checked network the button is disabled and ValidationText is left as it is; 1 to
        /// 10 checked networks enable it and clear the text; 11 or more disable it and show the
        /// too-many message.
        /// </summary>
        public void VerifyIsWifisCanBeSent()
        {
            // At least one network has been selected
            if (this.SolveTiaListOfNetworks.Any(w => w.IsCheck))
            {
                if (this.SolveTiaListOfNetworks.Count(w => w.IsCheck) <= 10)
                {
                    EnableSendButton();
                    ValidationText = "";
                }
                else
                {
                    DisableSendButton();
                    ValidationText = AppRes.too_many_network_selected;
                }
            }
            else
            {
                DisableSendButton();
            }
        }

        /// <summary>
        /// Is send button enabled
        /// </summary>
        public bool IsEnableButtonSend
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        /// <summary>
        /// Button opacity
        /// </summary>
        public double ButtonSendOpacity
        {
            // A stored value, unlike the derived opacities elsewhere: it changes only through
            // DisableSendButton (0.5) and EnableSendButton (1), which set it together with
            // IsEnableButtonSend.
            get { return GetValue<double>(); }
            set { SetValue<double>(value); }
        }

        /// <summary>
        /// Disable send button
        /// </summary>
        public void DisableSendButton()
        {
            this.ButtonSendOpacity = 0.5;
            this.IsEnableButtonSend = false;
        }

        /// <summary>
        /// Enable send button
        /// </summary>
        public void EnableSendButton()
        {
            this.ButtonSendOpacity = 1;
            this.IsEnableButtonSend = true;
        }
        #endregion Send to sensor

    }
}
