/*
 * Backs the popup for editing a saved Wi-Fi network. ShowPopUp copies the chosen WifiNetwork's
 * SSID and password into editable properties. VerifyBeforeUpdateWifiNetwork then validates only
 * the fields that changed, and UpdateSelectedNetwork writes them back, refreshes the network list
 * for the connected sensor kind and closes the popup. The network being edited is held in
 * SelectedNetwork across these steps, so ShowPopUp must run first; closing replaces it with an
 * empty WifiNetwork.
 */
using SolveTia.Datas.Networks;
using SolveTia.VallatraWeb;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.Views.ConnectivityViews.ConnectivityPopups;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityPopUpViewModels;

public class NetworkModificationPopUpViewModel : BaseViewModel
{
    public string EditValidationMessage
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string SelectedNetworkSSID
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    /// <summary>
    /// This is the network being edited; its SSID and password are the baseline that the edited
    /// properties are compared against to detect changes.
    /// </summary>
    private WifiNetwork SelectedNetwork;

    private async Task UpdateSelectedNetwork()
    {
        SelectedNetwork.SSID = SelectedNetworkSSID;
        SelectedNetwork.Password = SelectedNetworkPassword;

        // The type code follows the inline comments: no password gives 3, a password with a
        // username gives 2, and otherwise 1. For example, a password with an empty Username yields
        // 1.
        if (string.IsNullOrEmpty(SelectedNetwork.Password))
        {
            SelectedNetwork.Type = 3; //None
        }
        else if (!string.IsNullOrEmpty(SelectedNetwork.Username))
        {
            SelectedNetwork.Type = 2; // Enterprise              
        }
        else
        {
            SelectedNetwork.Type = 1; //Personnal
        }

        // Each list refresh below is guarded by its own SensorsChecker test.
        SelectedNetwork.Update();
        //VallatraBox
        if (SensorsChecker.IsVallatraBox())
        {
            NetworkVallatraBoxViewModel.Instance.UpdateListOfSolveTiaWifiNetwork();
        }
        //VallatraOp
        if (SensorsChecker.IsVallatraOp())
        {
            NetworkVallatraOpViewModel.Instance.UpdateListOfSolveTiaWifiNetwork();
        }
        //VallatraCrn
        if (SensorsChecker.IsVallatraCrn())
        {
            NetworkVallatraCrnViewModel.Instance.UpdateListOfSolveTiaWifiNetwork();
        }
        // The save message stays for two seconds, then it is cleared and the popup closes, which
        // also resets SelectedNetwork.
        EditValidationMessage = SolveTia.Resources.Strings.AppRes.edit_wifi_save;
        await Task.Delay(2000);
        EditValidationMessage = "";
        ClosePopupWifiInformation();
    }
    public string SelectedNetworkPassword
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool IsVisiblePassword
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public void ShowPopUp(WifiNetwork selectedNetwork)
    {
        SelectedNetwork = selectedNetwork;
        // The error flags are reset so errors from an earlier opening don't show when the popup
        // reopens.
        SelectedSsidHasError = false;
        SelectedPasswordHasError = false;
        SelectedNetworkSSID = selectedNetwork.SSID;
        SelectedNetworkPassword = selectedNetwork.Password;
        // The password field is shown only while the web service reports a valid cookie.
        IsVisiblePassword = VallatraWebService.Instance.CheckIfCookieIsValid();
        NetworkModificationPopUp.Instance.Show(false);
    }
    public void ClosePopupWifiInformation()
    {
        // Replacing SelectedNetwork with a fresh WifiNetwork drops the reference to the network
        // that was being edited.
        SelectedNetwork = new WifiNetwork();
        NetworkModificationPopUp.Instance.Dismiss();

    }
    public bool SelectedSsidHasError
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    public string SelectedSsidError
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool SelectedPasswordHasError
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    public string SelectedPasswordError
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public async Task VerifyBeforeUpdateWifiNetwork()
    {
        // When nothing changed, both error flags are cleared and the nothing-to-save message shows
        // for two seconds; UpdateSelectedNetwork is not called.
        if (SelectedNetworkSSID == SelectedNetwork.SSID && SelectedNetworkPassword == SelectedNetwork.Password)
        {
            SelectedSsidHasError = false;
            SelectedPasswordHasError = false;
            EditValidationMessage = SolveTia.Resources.Strings.AppRes.edit_wifi_nothing_to_save;
            await Task.Delay(2000);
            EditValidationMessage = "";
        }

        else
        {
            // Only a changed field is validated, and an unchanged one counts as valid. For
            // example, editing only the password skips the SSID check.
            if (SelectedNetworkSSID != SelectedNetwork.SSID)
            {
                SelectedSsidHasError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SelectedNetworkSSID).hasError;
                SelectedSsidError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SelectedNetworkSSID).strings;
            }
            else
            {
                SelectedSsidHasError = false;
            }

            if (SelectedNetworkPassword != SelectedNetwork.Password)
            {
                SelectedPasswordHasError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(SelectedNetworkPassword).hasError;
                SelectedPasswordError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(SelectedNetworkPassword).strings;
            }
            else
            {
                SelectedPasswordHasError = false;
            }


            // The update runs only when neither changed field failed validation; otherwise the
            // error flags and texts stay set for the view to display.
            if (!SelectedSsidHasError && !SelectedPasswordHasError)
            {
                await UpdateSelectedNetwork(); 
            }
        }
    }

    public static NetworkModificationPopUpViewModel Instance { get; } = new();
    public NetworkModificationPopUpViewModel() { }
}
