/*
 * Keeps a locally stored list of Wi-Fi networks and sends the checked ones to the sensor. Records
 * are loaded with WifiNetwork.Select and persisted with Insert, Update and Delete. AddWifi
 * validates the SSID and then the password through WifiNetworkService, and holds the list at 20
 * entries by evicting the first. The send button is enabled only while 1 to 10 networks are
 * checked, so VerifyIsWifisCanBeSent must run after list or check changes. Editing starts in
 * ModifyWifiNetwork, which stores SelectedNetwork. VerifyBeforeUpdateWifiNetwork then validates
 * the popup's edited SSID and password against it before saving. Sending runs frame 222, frame 178
 * with the checked list, a response check, frame 240 on success and frame 210 at the end.
 */
using SolveTia.Datas.Networks;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors.Trames.TrameSerializers;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;
using Syncfusion.Maui.DataSource.Extensions;
using System.Collections.ObjectModel;
using TramesService = SolveTia.Sensors.Trames.TramesService;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels
{
    class NetworkVallatraOpViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by ModifyWifiNetwork. VerifyBeforeUpdateWifiNetwork and UpdateSelectedNetwork
        /// read it without a null check, so an edit popup must have been opened first.
        /// </summary>
        private WifiNetwork SelectedNetwork;

        public NetworkVallatraOpViewModel()
        {
            // Loads the persisted networks once, when the singleton is created.
            SolveTiaListOfNetworks = WifiNetwork.Select();
        }

        public string ValidationText
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// The password is validated only when the SSID passes, so PasswordHasError keeps its
        /// earlier value after an SSID error. Each validator is called twice, once for each tuple
        /// item.
        /// </summary>
        public void AddWifi()
        {
            SsidHasError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SsidValue).Item1;
            SsidError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SsidValue).Item2;

            if (SsidHasError == false)
            {
                PasswordHasError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(PasswordValue).Item1;
                PasswordError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(PasswordValue).Item2;
            }

            if (SsidHasError == false && PasswordHasError == false)
            {
                // A null or empty password uses the SSID-only constructor.
                WifiNetwork wifiNetwork = string.IsNullOrEmpty(PasswordValue) ? new WifiNetwork(SsidValue) : new WifiNetwork(SsidValue, PasswordValue);
                // Holds the list at 20: when it already has 20 entries, the first is removed from
                // both the collection and storage before the new one is added. Example: 20 stays
                // 20.
                if (SolveTiaListOfNetworks.Count() >= 20)
                {
                    WifiNetwork wifi = SolveTiaListOfNetworks.First();
                    SolveTiaListOfNetworks.Remove(wifi);
                    wifi.Delete();
                }

                // Stored first, then shown; the collection and storage stay aligned.
                wifiNetwork.Insert();
                SolveTiaListOfNetworks.Add(wifiNetwork);

                SsidValue = "";
                PasswordValue = "";

                SsidHasError = false;
                PasswordHasError = false;

                VerifyIsWifisCanBeSent();
            }
        }

        /// <summary>
        /// The SSID comes from the pressed button's CommandParameter, and only the first network
        /// with that SSID is taken. The SSID must exist in the list, because Delete is called on
        /// the result.
        /// </summary>
        public void DeleteWifiNetwork(object sender, EventArgs e)
        {
            var b = (Syncfusion.Maui.Buttons.SfButton)sender;
            string SSID = ((object)b.CommandParameter).ToString();
            WifiNetwork wifiNetwork = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == SSID);

            SolveTiaListOfNetworks.Remove(wifiNetwork);
            wifiNetwork.Delete();

            VerifyIsWifisCanBeSent();
            SolveTiaListOfNetworks.Remove(wifiNetwork);
        }

        /// <summary>
        /// Storage records are deleted in the loop and the collection is cleared afterwards,
        /// because removing items while a foreach runs over an ObservableCollection throws.
        /// </summary>
        public void DeleteAllNetworks()
        {
            if (SolveTiaListOfNetworks.Count > 0)
            {
                foreach (WifiNetwork wifiNetwork in SolveTiaListOfNetworks)
                {
                    wifiNetwork.Delete();
                }
            }

            SolveTiaListOfNetworks.Clear();

        }

        #region --SsidProperties--
        public string SsidError
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public string SsidValue
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public bool SsidHasError
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
            }
        }
        #endregion

        #region --PasswordProperties--
        public string PasswordError
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public bool PasswordHasError
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
            }
        }

        public string PasswordValue
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }
        #endregion

        public ObservableCollection<WifiNetwork> SolveTiaListOfNetworks
        {
            get => GetValue<ObservableCollection<WifiNetwork>>();
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Replaces the whole collection object with a fresh load from storage.
        /// </summary>
        public void UpdateListOfSolveTiaWifiNetwork()
        {
            SolveTiaListOfNetworks = WifiNetwork.Select();
        }

        /// <summary>
        /// Reads VallatraOpModel on every get; UpdateListOfNetworks re-raises it after the sensor
        /// reports networks.
        /// </summary>
        public List<string> ListOfNetworks
        {
            get
            {
                return VallatraOpModel.Instance.ListOfWifis;
            }
        }

        public void UpdateListOfNetworks()
        {
            OnPropertyChanged(nameof(ListOfNetworks));
        }

        /// <summary>
        /// Resolves the network by the button's SSID, keeps it in SelectedNetwork for the later
        /// save, and opens the modification popup with it.
        /// </summary>
        public async Task ModifyWifiNetwork(object sender, EventArgs e)
        {
            var item = (Syncfusion.Maui.Buttons.SfButton)sender;
            SelectedNetwork = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == ((object)item.CommandParameter).ToString());

            ViewModels.ConnectivityViewModels.ConnectivityPopUpViewModels.NetworkModificationPopUpViewModel.Instance.ShowPopUp(SelectedNetwork);
        }

        /// <summary>
        /// An async void method, so callers cannot await it or catch its exceptions. Only networks
        /// with IsCheck true are sent, in collection order.
        /// </summary>
        public async void SendToSensor()
        {
            List<WifiNetwork> listTemp = new List<WifiNetwork>();

            for (int i = 0; i < SolveTiaListOfNetworks.Count(); i++)
            {
                if (SolveTiaListOfNetworks[i].IsCheck == true)
                {
                    listTemp.Add(SolveTiaListOfNetworks[i]);
                }
            }

            // The button stays disabled for the whole exchange and is enabled again in both result
            // branches.
            DisableSendButton();

            ValidationText = AppRes.wifi_registration;
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));

            await Task.Delay(1000);

            // Frame 178 carries the count of checked networks and the networks themselves.
            await GlobalSession.Instance.UsbService.SendToSensor(TrameSerializer.SelectTrameSerializer(178, listTemp.Count, listTemp));
            
            await Task.Delay(1000);

            if (ResultOfWifis().Result == true)
            {
                ValidationText = AppRes.wifi_send_validation;
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                // Waits 11 s after success before re-reading the sensor-side list through
                // UpdateListOfNetworks.
                await Task.Delay(11000);
                UpdateListOfNetworks();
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
            // Frame 210 closes the exchange after either branch.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        /// <summary>
        /// True only for a non-null last response whose IsOK is true.
        /// </summary>
        private async Task<bool> ResultOfWifis()
        {
            return await Task.FromResult(GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true);
        }

        /// <summary>
        /// Example thresholds: 0 checked disables sending and leaves the message alone. 1 to 10
        /// enables it and clears the message. 11 or more disables it and shows the too-many
        /// message.
        /// </summary>
        public void VerifyIsWifisCanBeSent()
        {
            if (SolveTiaListOfNetworks.Count(w => w.IsCheck == true) > 0)
            {
                if (SolveTiaListOfNetworks.Count(w => w.IsCheck == true) <= 10)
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

        public bool IsEnableButtonSend
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
            }
        }

        public double ButtonSendOpacity
        {
            get => GetValue<double>();
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Opacity and enabled state are always set together here, keeping the visual state in step
        /// with the real one.
        /// </summary>
        public void DisableSendButton()
        {
            ButtonSendOpacity = 0.5;
            IsEnableButtonSend = false;
        }

        public void EnableSendButton()
        {
            ButtonSendOpacity = 1;
            IsEnableButtonSend = true;
        }

        public string EditValidationMessage
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public string SelectedNetworkSSID
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }
        public string SelectedNetworkPassword
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public void ClosePopupWifiInformation()
        {
            NetworksVallatraOpView.Instance.popupLayoutWifiInformation.Dismiss();
        }

        public bool SelectedSsidHasError
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string SelectedSsidError
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }

        public bool SelectedPasswordHasError
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string SelectedPasswordError
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
            }
        }
        /// <summary>
        /// Three paths. If nothing changed, errors are cleared and a nothing-to-save message shows
        /// for 2 s. If the SSID changed, it is rejected when any listed network already uses it;
        /// otherwise a changed password is length-checked, and an unchanged one saves directly. If
        /// only the password changed, it goes straight to the length check. An unchanged SSID skips
        /// the duplicate scan, so a network never clashes with itself.
        /// </summary>
        public async void VerifyBeforeUpdateWifiNetwork()
        {
            if (SelectedNetworkSSID != SelectedNetwork.SSID || SelectedNetworkPassword != SelectedNetwork.Password)
            {
                if (SelectedNetworkSSID != SelectedNetwork.SSID)
                {
                    bool ExistSSID = false;

                    // Scans the whole collection and sets the flag on any SSID match.
                    SolveTiaListOfNetworks.ForEach(elem =>
                    {
                        if (elem.SSID == SelectedNetworkSSID)
                        {
                            ExistSSID = true;
                        }
                    });

                    if (ExistSSID == false)
                    {
                        SelectedSsidHasError = false;

                        //Password modification update
                        if (SelectedNetworkPassword != SelectedNetwork.Password)
                        {
                            VerifyPasswordLengtForUpdate();
                        }
                        else
                        {
                            UpdateSelectedNetwork();
                        }
                    }
                    else
                    {
                        SelectedSsidHasError = true;
                        SelectedSsidError = AppRes.existing_ssid_update;
                    }
                }
                else
                {
                    VerifyPasswordLengtForUpdate();
                }
            }
            else
            {
                SelectedSsidHasError = false;
                SelectedPasswordHasError = false;
                EditValidationMessage = AppRes.edit_wifi_nothing_to_save;
                await Task.Delay(2000);
                EditValidationMessage = "";
            }
        }

        //A utiliser pour Edit
        private void VerifyPasswordLengtForUpdate()
        {
            if (SelectedNetworkPassword.Length < 8)
            {
                SelectedPasswordHasError = true;
                SelectedPasswordError = AppRes.password_short;
            }
            else if (SelectedNetworkPassword.Length > 64)
            {
                SelectedPasswordHasError = true;
                SelectedPasswordError = AppRes.password_long;
            }
            else
            {
                SelectedPasswordHasError = false;
                // UpdateSelectedNetwork is not awaited; its 2 s message clears on its own after
                // this method returns.
                UpdateSelectedNetwork();
            }
        }

        /// <summary>
        /// Edits SelectedNetwork in place, persists it, then reloads the list. The collection then
        /// holds freshly loaded objects, while SelectedNetwork still refers to the edited one.
        /// </summary>
        private async Task UpdateSelectedNetwork()
        {
            SelectedNetwork.SSID = SelectedNetworkSSID;
            SelectedNetwork.Password = SelectedNetworkPassword;
            SelectedNetwork.Update();
            SolveTiaListOfNetworks = WifiNetwork.Select();

            EditValidationMessage = AppRes.edit_wifi_save;
            await Task.Delay(2000);
            EditValidationMessage = "";
        }

        #region Singleton
        public static NetworkVallatraOpViewModel Instance { get; } = new();
        #endregion
    }
}
