/*
 * Keeps the list of Wi-Fi networks saved for the old box, validates the add and edit forms, and
 * writes the checked networks to the device. The in-memory collection is filled from the stored
 * WifiNetworkVallatraBox records, and each add, edit or delete writes to the record and to the
 * collection. The edit flow needs a fixed order: EditNetworkButton_clicked picks SelectedNetwork,
 * ShowNetworkInformationInPopUp copies it into the edit fields, and VerifyBeforeUpdateWifiNetwork
 * checks the changes before UpdateSelectedNetwork saves them. The send button is enabled only
 * while at least one network is checked, and sending is refused above ten checked networks.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Datas.Networks;
using SolveTia.VallatraWeb;
using SolveTia.Sensors.Stick;
using SolveTia.Views.ConnectivityViews.ConnectivityPopups;
using Syncfusion.Maui.DataSource.Extensions;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Resources.Strings;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels
{
    /// <summary>
    /// View model behind the old box network screen; all state lives in BaseViewModel's
    /// GetValue/SetValue storage, so every property change is announced to bindings.
    /// </summary>
    public class OldNetworkConfigurationViewModel : BaseViewModel
    {

        /// <summary>
        /// Record chosen through the edit button; the popup, the checks and the update all read it,
        /// so it must be set before any of them runs.
        /// </summary>
        private WifiNetworkVallatraBox SelectedNetwork;

        public OldNetworkConfigurationViewModel()
        {
            // The collection must exist before any method touches it, because GetWifiList and
            // AddWifi only add to it and never create it.
            SolveTiaListOfNetworks = new ObservableCollection<WifiNetworkVallatraBox>();
            // Announces the login-derived properties so their first values show: with
            // IsCheckEnterpriseWifi still false the login entry starts disabled, at opacity 0.5
            // and light gray.
            EnableDisableLoginEntry();
        }

        #region Property

        /// <summary>
        /// Shared instance used by other view models, such as SensorGlobalVallatraBoxOldViewModel;
        /// AddWifi writes its password errors through this instance.
        /// </summary>
        public static OldNetworkConfigurationViewModel Instance { get; } = new OldNetworkConfigurationViewModel();

        // WIFI NETWORK LIST ///////////////////////////////////////////////////
        public ObservableCollection<WifiNetworkVallatraBox> SolveTiaListOfNetworks
        {
            get => GetValue<ObservableCollection<WifiNetworkVallatraBox>>(nameof(SolveTiaListOfNetworks));
            set => SetValue(value, nameof(SolveTiaListOfNetworks));
        }

        // DELETE WIFI NETWORK /////////////////////////////////////////////////
        public void DeleteButton(object sender, EventArgs e)
        {
            // The button's CommandParameter carries the SSID of its row, and the first network
            // with that exact SSID is the one removed.
            var b = (Syncfusion.Maui.Buttons.SfButton)sender;
            var SSID = b.CommandParameter.ToString();
            var selectedWifi = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == SSID);
            // Removes the network from the bound list and deletes its stored record, so it does
            // not come back when GetWifiList reloads.
            SolveTiaListOfNetworks.Remove(selectedWifi);
            selectedWifi.Delete();
            // The removed network may have been the only checked one, so the send button state is
            // computed again.
            VerifyWifisSelected();
        }

        // ADD WIFI NETWORK/////////////////////////////////////////////////////
        public void AddWifi()
        {
            // An empty SSID stops the add; setting it to "" turns a null value into an empty entry
            // text.
            if (string.IsNullOrEmpty(SsidValue))
            {
                SsidHasError = true;
                SsidError = AppRes.ssid_empty;
                SsidValue = "";
                return;
            }

            // A password is required only when the login entry is enabled, that is for enterprise
            // networks.
            if (string.IsNullOrEmpty(PasswordValue) && IsEnableLogin)
            {
                Instance.PasswordHasError = true;
                Instance.PasswordValue = "";
                Instance.PasswordError = AppRes.password_empty;
                return;
            }

            // An empty password is allowed for an open network: the popup only informs the user,
            // and the add goes on to create the record.
            if (string.IsNullOrEmpty(PasswordValue))
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.network_no_pwd_title, AppRes.network_no_pwd_msg);
            }
            else
            {
                PasswordHasError = true;

                if (PasswordValue?.Length > 0)
                {
                    // Accepted lengths are 8 to 64 characters: a 5-character password stops here
                    // with the short error, and a 70-character one stops below with the long
                    // error.
                    if (PasswordValue?.Length < 8)
                    {
                        PasswordError = AppRes.password_short;
                        return;
                    }
                }

                if (PasswordValue?.Length > 64)
                {
                    PasswordError = AppRes.password_long;
                    return;
                }
            }

            // The new index is the last stored record's index plus one, or 0 when nothing is
            // stored; with stored indexes 0, 1 and 4, in that order, the new network gets 5.
            var wifiNetwork = new WifiNetworkVallatraBox
            {
                Index = WifiNetworkVallatraBox.Select().Count() == 0
                    ? 0
                    : WifiNetworkVallatraBox.Select().Last().Index + 1,
                SSID = SsidValue,
                Login = LoginValue,
                Password = PasswordValue,
                IsCheck = false
            };

            var ExistSSID = false;

            // verify if no double network
            SolveTiaListOfNetworks.ForEach(delegate(WifiNetworkVallatraBox elem)
            {
                if (elem.SSID == wifiNetwork.SSID)
                {
                    ExistSSID = true;
                }
            });

            if (ExistSSID == false)
            {
                // An enterprise network with no login is refused and is not saved.
                if (IsCheckEnterpriseWifi && string.IsNullOrEmpty(LoginValue))
                {
                    LoginHasError = true;
                    LoginError = AppRes.login_not_completed_enterprise;
                }
                else
                {
                    // The record is saved first and then shown at the top of the list; it starts
                    // unchecked, and after the form is cleared the send button state is computed
                    // again.
                    wifiNetwork.Insert();
                    SolveTiaListOfNetworks.Insert(0, wifiNetwork);
                    SsidValue = "";
                    LoginValue = "";
                    PasswordValue = "";
                    SsidHasError = false;
                    LoginHasError = false;
                    PasswordHasError = false;
                    VerifyWifisSelected();
                }
            }
            else
            {
                SsidHasError = true;
                SsidError = AppRes.existing_network;
                PasswordHasError = false;
            }
        }

        /// <summary>
        /// Deletes the stored record of every listed network, then empties the list; Clear runs
        /// after the loop because changing the collection inside the foreach would throw.
        /// </summary>
        public void DeleteAllNetworks()
        {
            if (SolveTiaListOfNetworks.Count > 0)
            {
                foreach (var elem in SolveTiaListOfNetworks)
                {
                    elem.Delete();
                }
            }

            SolveTiaListOfNetworks.Clear();
        }

        // VIEW ///////////////////////////////////////////////////////////////////

        // WIFI NETWORK ///////////////////////////////////////////////////////////

        // WIFI NETWORK SSID ///////////////////////////////////////////////////

        public ObservableCollection<string> ListOfNetworksForVallatraBox
        {
            get
            {
                // Returns an empty list when the active sensor is the stick or when any of the
                // RLight, RDetect or RUsb model instances exists, whatever the box settings hold.
                if (GlobalSession.Instance.GlobalOldSensor == StickModel.Instance ||
                    SolveTia.Sensors.VallatraLights.RLight.RLightModel.Instance != null ||
                    SolveTia.Sensors.VallatraLights.RDetect.RDetectModel.Instance != null ||
                    SolveTia.Sensors.VallatraLights.RUSB.RUsbModel.Instance != null)
                {
                    return new ObservableCollection<string>();
                }

                if (VallatraBoxOldModel.Instance.BOldSettings == null)
                {
                    return new ObservableCollection<string>();
                }
                else { 
                    // Each read builds a new collection from the box's LWifiNetwork list, so
                    // bindings only refresh when UpdateListOfNetworksForVallatraBox announces the
                    // property.
                    return new ObservableCollection<string>(VallatraBoxOldModel.Instance.BOldSettings.LWifiNetwork);
                }
            }
        }

        public void UpdateListOfNetworksForVallatraBox()
        {
            OnPropertyChanged(nameof(ListOfNetworksForVallatraBox));
        }

        /// <summary>
        /// Appends a copy of every stored record, always unchecked, without clearing the list
        /// first; callers clear it or check that it is empty, or the networks would appear twice.
        /// </summary>
        public void GetWifiList()
        {
            foreach (var SelectedWifiNetwork in WifiNetworkVallatraBox.Select())
            {
                SolveTiaListOfNetworks.Add(new WifiNetworkVallatraBox
                {
                    Index = SelectedWifiNetwork.Index,
                    SSID = SelectedWifiNetwork.SSID,
                    Login = SelectedWifiNetwork.Login,
                    Password = SelectedWifiNetwork.Password,
                    IsCheck = false
                });
            }

            // Refreshes the list of networks the device reports, next to the stored ones.
            UpdateListOfNetworksForVallatraBox();
        }

        // WIFI ENTERPRISE /////////////////////////////////////////////////////

        public bool IsCheckEnterpriseWifi
        {
            get => GetValue<bool>(nameof(IsCheckEnterpriseWifi));
            set => SetValue(value, nameof(IsCheckEnterpriseWifi));
        }

        // WIFI SSID //////////////////////////////////////////////////////////
        public string SsidValue
        {
            get => GetValue<string>(nameof(SsidValue));
            set => SetValue(value, nameof(SsidValue));
        }

        public bool SsidHasError
        {
            get => GetValue<bool>(nameof(SsidHasError));
            set => SetValue(value, nameof(SsidHasError));
        }

        public string SsidError
        {
            get => GetValue<string>(nameof(SsidError));
            set => SetValue(value, nameof(SsidError));
        }

        // WIFI LOGIN /////////////////////////////////////////////////////////

        public string LoginValue
        {
            get => GetValue<string>(nameof(LoginValue));
            set => SetValue(value, nameof(LoginValue));
        }

        public bool LoginHasError
        {
            get => GetValue<bool>(nameof(LoginHasError));
            set => SetValue(value, nameof(LoginHasError));
        }

        public string LoginError
        {
            get => GetValue<string>(nameof(LoginError));
            set => SetValue(value, nameof(LoginError));
        }

        /// <summary>
        /// These three values are computed from IsCheckEnterpriseWifi, whose setter does not
        /// announce them, so EnableDisableLoginEntry must be called after the checkbox changes.
        /// </summary>
        public bool IsEnableLogin => IsCheckEnterpriseWifi;

        public double OpacityLogin => IsCheckEnterpriseWifi ? 1 : 0.5;

        public Color BackgroundColorLogin => IsCheckEnterpriseWifi ? Colors.White : Colors.LightGray;

        public void EnableDisableLoginEntry()
        {
            OnPropertyChanged(nameof(IsEnableLogin));
            OnPropertyChanged(nameof(OpacityLogin));
            OnPropertyChanged(nameof(BackgroundColorLogin));
        }

        // WIFI PASSWORD //////////////////////////////////////////////////////
        public string PasswordValue
        {
            get => GetValue<string>(nameof(PasswordValue));
            set => SetValue(value, nameof(PasswordValue));
        }

        public string PasswordError
        {
            get => GetValue<string>(nameof(PasswordError));
            set => SetValue(value, nameof(PasswordError));
        }

        public bool PasswordHasError
        {
            get => GetValue<bool>(nameof(PasswordHasError));
            set => SetValue(value, nameof(PasswordHasError));
        }

        // VISIBILITY /////////////////////////////////////////////////////////
        public bool IsVisibleBlock
        {
            get => GetValue<bool>(nameof(IsVisibleBlock));
            set => SetValue(value, nameof(IsVisibleBlock));
        }

        /// <summary>
        /// The block is shown only while the active old sensor is the old box model instance.
        /// </summary>
        public void SetVisibilityBlock()
        {
            if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance)
            {
                IsVisibleBlock = true;
            }
            else
            {
                IsVisibleBlock = false;
            }
        }

        // BUTTON SEND ////////////////////////////////////////////////////////
        public bool IsEnableButtonSend
        {
            get => GetValue<bool>(nameof(IsEnableButtonSend));
            set => SetValue(value, nameof(IsEnableButtonSend));
        }

        public double ButtonSendOpacity
        {
            get => GetValue<double>(nameof(ButtonSendOpacity));
            set => SetValue(value, nameof(ButtonSendOpacity));
        }

        // VALIDATION MESSAGE ///////////////////////////////////////////////
        public string ValidationText
        {
            get => GetValue<string>(nameof(ValidationText));
            set => SetValue(value, nameof(ValidationText));
        }

        /// <summary>
        /// The opacity and the enabled flag always change together, so the button looks disabled
        /// exactly when it is disabled.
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

        /// <summary>
        /// Enables sending when at least one listed network is checked, otherwise disables it.
        /// </summary>
        public void VerifyWifisSelected()
        {
            if (SolveTiaListOfNetworks.Where(w => w.IsCheck).Count() > 0)
            {
                EnableSendButton();
            }
            else
            {
                DisableSendButton();
            }
        }

        /// <summary>
        /// Shows the confirmation text, calls SendInformationsVallatraBox over the USB link, keeps
        /// the text for 2 seconds, then clears it and enables the send button again.
        /// </summary>
        public async Task SetValidationMessageAsync()
        {
            ValidationText = AppRes.wifi_send_validation;
            await VallatraBoxOldModel.Instance.UsbVallatraBoxOld.SendInformationsVallatraBox();
            await Task.Delay(2000);
            ValidationText = "";
            EnableSendButton();
        }
        
        // SEND BUTTON FOR CONNECT USB ////////////////////////////////////
        // CLICK METHOD ///////////////////////////////////////////////////
        public async Task SendButtonClicked()
        {
            try
            {
                var wifis = new List<WifiNetworkVallatraBox>();
                // Only checked networks are sent; unchecked ones stay stored but are not written
                // to the device.
                wifis.AddRange(SolveTiaListOfNetworks.Where(w => w.IsCheck));
                // Up to 10 checked networks are sent; with 11 or more the error popup opens and
                // nothing is written.
                if (wifis.Count <= 10)
                {
                    // When the active sensor is not the old box, the click does nothing.
                    if (GlobalSession.Instance.GlobalOldSensor.Equals(VallatraBoxOldModel.Instance))
                    {
                        // The button stays disabled while writing and is enabled again at the end
                        // of SetValidationMessageAsync.
                        DisableSendButton();
                        ValidationText = AppRes.wifi_registration;
                        // The checked networks replace the list in boxSettingsToSend before
                        // PrepareToSend builds the data to write.
                        VallatraBoxOldModel.Instance.boxSettingsToSend.LWifiNetwork = wifis;
                        await VallatraBoxOldModel.Instance.WriteOnDevice(VallatraBoxOldModel.Instance.boxSettingsToSend.PrepareToSend(), false, false);
                        await SetValidationMessageAsync();
                        // The device list is refreshed after the write so it shows what the box
                        // now holds.
                        UpdateListOfNetworksForVallatraBox();
                    }
                }
                else
                {
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.OldNetworkConfigurationView_AlertPopupTitle_ErrorNumberNetwork, AppRes.OldNetworkConfigurationView_AlertPopupText_ToManyNetworks);
                }
            }
            catch (Exception)
            {
                // An exception from any step of the send, including the USB calls, ends up in this
                // generic error popup.
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error, AppRes.impossible_save_wifi);
            }
        }

        // MODIFY NETWORK /////////////////////////////////////////////////////
        public string EditValidationMessage
        {
            get => GetValue<string>(nameof(EditValidationMessage));
            set => SetValue(value, nameof(EditValidationMessage));
        }

        // NETWORK PROPERTIES /////////////////////////////////////////////////
        public string SelectedNetworkSSID
        {
            get => GetValue<string>(nameof(SelectedNetworkSSID));
            set => SetValue(value, nameof(SelectedNetworkSSID));
        }

        public string SelectedNetworkPassword
        {
            get => GetValue<string>(nameof(SelectedNetworkPassword));
            set => SetValue(value, nameof(SelectedNetworkPassword));
        }

        // VIEW ///////////////////////////////////////////////////////

        // MODIFY NETWORK /////////////////////////////////////////////
        // SHOW POPUP EDIT NETWORK ////////////////////////////////////
        public async void EditNetworkButton_clicked(object sender, EventArgs e)
        {
            var item = (Syncfusion.Maui.Buttons.SfButton)sender;
            // The row's SSID, taken from CommandParameter, picks the record to edit, as in
            // DeleteButton.
            SelectedNetwork = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == item.CommandParameter.ToString());
            ShowNetworkInformationInPopUp();
        }

        public void ShowNetworkInformationInPopUp()
        {
            // The popup opens only while the VallatraWeb cookie is valid; otherwise the click has
            // no visible effect.
            if (VallatraWebService.Instance.CheckIfCookieIsValid())
            {
                // Errors from an earlier edit are cleared, and the current values are copied into
                // the edit fields so the user edits copies until the update is saved.
                SelectedSsidHasError = false;
                SelectedPasswordHasError = false;
                SelectedNetworkSSID = SelectedNetwork.SSID;
                SelectedNetworkPassword = SelectedNetwork.Password;
                NetworkModificationPopUp.Instance.Show(false);
            }
        }

        // CLOSE POPUP EDIT NETWORK ////////////////////////////////////
        public void ClosePopupWifiInformation()
        {
            // Closes the edit popup without saving anything.
            NetworkModificationPopUp.Instance.Dismiss();
        }

        // VERIFY ERROR ////////////////////////////////////////////////
        // ERROR FOR NETWORK SSID ////////////////////////////////////////////////////

        public bool SelectedSsidHasError
        {
            get => GetValue<bool>(nameof(SelectedSsidHasError));
            set => SetValue(value, nameof(SelectedSsidHasError));
        }

        public string SelectedSsidError
        {
            get => GetValue<string>(nameof(SelectedSsidError));
            set => SetValue(value, nameof(SelectedSsidError));
        }

        // ERROR FOR NETWORK PASSWORD ////////////////////////////////////////////////////

        public bool SelectedPasswordHasError
        {
            get => GetValue<bool>(nameof(SelectedPasswordHasError));
            set => SetValue(value, nameof(SelectedPasswordHasError));
        }

        public string SelectedPasswordError
        {
            get => GetValue<string>(nameof(SelectedPasswordError));
            set => SetValue(value, nameof(SelectedPasswordError));
        }

        // VERIFY BEFORE UPDATE ////////////////////////////////////////////////
        public async void VerifyBeforeUpdateWifiNetwork()
        {
            // A change is detected by comparing the edit fields with the selected record; when
            // neither field changed, the "nothing to save" message shows for 2 seconds.
            if (SelectedNetworkSSID != SelectedNetwork.SSID || SelectedNetworkPassword != SelectedNetwork.Password)
            {
                if (SelectedNetworkSSID != SelectedNetwork.SSID)
                {
                    var ExistSSID = false;

                    // The new SSID is compared with every listed network; the selected record
                    // cannot match here, because its SSID is known to differ.
                    SolveTiaListOfNetworks.ForEach(delegate(WifiNetworkVallatraBox elem)
                    {
                        if (elem.SSID == SelectedNetworkSSID)
                        {
                            ExistSSID = true;
                        }
                    });

                    if (ExistSSID == false)
                    {
                        SelectedSsidHasError = false;
                        // With a new, unique SSID the password is checked only if it also changed;
                        // otherwise the update goes ahead at once.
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
                    // Only the password changed, so only its length is checked.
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

        /// <summary>
        /// Accepts 8 to 64 characters, like AddWifi, but unlike AddWifi an empty password fails
        /// here as too short, since 0 is below 8; for example 7 fails and 8 passes.
        /// </summary>
        void VerifyPasswordLengtForUpdate()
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
                UpdateSelectedNetwork();
            }
        }

        // UPDATE NETWORK ////////////////////////////////////
        async Task UpdateSelectedNetwork()
        {
            // Writes the edited values into the selected record and saves them through Update.
            SelectedNetwork.SSID = SelectedNetworkSSID;
            SelectedNetwork.Password = SelectedNetworkPassword;
            SelectedNetwork.Update();
            // The list is rebuilt from storage, so every network comes back unchecked and
            // VerifyWifisSelected then disables the send button.
            SolveTiaListOfNetworks.Clear();
            GetWifiList();
            VerifyWifisSelected();
            // The success message shows for 2 seconds, then the popup closes and the message is
            // cleared.
            EditValidationMessage = AppRes.edit_wifi_save;
            await Task.Delay(2000);
            NetworkModificationPopUp.Instance.Dismiss();
            EditValidationMessage = "";
        }
    }

    #endregion
}
