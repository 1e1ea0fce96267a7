using SolveTia.Datas.Networks;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityPopUpViewModels;
using System.Collections.ObjectModel;
using Syncfusion.Maui.Buttons;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

/// <summary>
/// Singleton managing the saved Wi-Fi list, which is persisted through WifiNetwork, and the checked
/// subset sent to the sensor.
/// </summary>
public class NetworkVallatraBoxViewModel : BaseViewModel
{
    public static NetworkVallatraBoxViewModel Instance { get; } = new NetworkVallatraBoxViewModel();
    public NetworkVallatraBoxViewModel()
    {
        // Récupérer tout la liste des réseaux en sauvegarde
        SolveTiaListOfNetworks = WifiNetwork.Select();
    }

    //Variable du Login du reseau
    public string LoginValue
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    //Variable de l'identité du reseau
    public string IdentityValue
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    //Variable du message d'erreur du reseau entré
    public string ValidationText
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <summary>
    /// Ajouter un réseaux WIFI à la liste SolveTiaWifis
    /// <para>Vérifier que le name puisse être être ajouté à la liste</para>
    /// <para>Vérifiert que le password puisse être être ajouté à la liste</para>
    /// <para>Si les deux ont les conditions requises, l'ajouter à la liste</para>
    /// </summary>
    public void AddSolveTiaWifis()
    {
        // The SSID is checked first. The password is only checked when the SSID passes; otherwise
        // the password flags keep their previous values.
        SsidHasError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SsidValue).Item1;
        SsidError = WifiNetworkService.VerifyIfSsidCanBeAddToTheList(SsidValue).Item2;

        if (SsidHasError == false)
        {
            PasswordHasError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(PasswordValue).Item1;
            PasswordError = WifiNetworkService.VerifyIfPwdCanBeAddToTheList(PasswordValue).Item2;
        }

        if (!SsidHasError && !PasswordHasError)
        {
            // Ajouter un réseaux à la listView --> prend comme paramètre, le ssid value (passwordValue)
            // Si le password est null c'est qu'il n'y a pas de wifis
            WifiNetwork solveTiaWifiNetwork;
            // A non-empty login selects the four-value form even when the password is empty.
            // Without a login, an empty password gives the SSID-only form.
            if (!string.IsNullOrEmpty(LoginValue))
            {
                solveTiaWifiNetwork = new WifiNetwork(SsidValue, PasswordValue, LoginValue, IdentityValue);
            }
            else if (string.IsNullOrEmpty(PasswordValue))
            {
                solveTiaWifiNetwork = new WifiNetwork(SsidValue);
            }
            else
            {
                solveTiaWifiNetwork = new WifiNetwork(SsidValue, PasswordValue);
            }

            // Vérifier si il y a plus de 20 réseaux;
            if (SolveTiaListOfNetworks.Count() >= 20)
            {
                WifiNetwork SolveTiaWifinetwork = SolveTiaListOfNetworks.First();
                this.SolveTiaListOfNetworks.Remove(SolveTiaWifinetwork);
                SolveTiaWifinetwork.Delete();
            }

            // Sauvegarder les données dans la base de données
            solveTiaWifiNetwork.Insert();

            // Ajouter à la liste observable
            this.SolveTiaListOfNetworks.Add(solveTiaWifiNetwork);


            // Remettre la va en string à rien
            SsidValue = "";
            PasswordValue = "";
            LoginValue = "";
            IdentityValue = "";
            // The error flags are cleared, and the send button is re-evaluated because the list
            // has changed.
            SsidHasError = false;
            PasswordHasError = false;
            VerifyIsWifisCanBeSent();
        }
    }

    /// <summary>
    /// Supprimer un réseaux WIFI à la liste SolveTiaWifis
    /// </summary>
    public void DeleteWifiNetwork(object sender, EventArgs e)
    {
        // The sender must be an SfButton whose CommandParameter is the SSID. Only the first
        // network with that SSID is matched.
        SfButton sfButton = (SfButton)sender;
        var ssid = sfButton.CommandParameter.ToString();
        WifiNetwork deleteWifiNetwork = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == ssid);
        this.SolveTiaListOfNetworks.Remove(deleteWifiNetwork);
        deleteWifiNetwork.Delete();
        VerifyIsWifisCanBeSent();
        this.SolveTiaListOfNetworks.Remove(deleteWifiNetwork);
    }

    /// <summary>
    /// Editer un le wifi passé en parametres
    /// </summary>
    public void ModifyWifiNetwork(object sender, EventArgs e)
    {
        SfButton sfButton = (SfButton)sender;
        string ssid = sfButton.CommandParameter.ToString();
        // If no network has this SSID, the popup receives null.
        WifiNetwork selectedWifi = SolveTiaListOfNetworks.FirstOrDefault(w => w.SSID == ssid);
        NetworkModificationPopUpViewModel.Instance.ShowPopUp(selectedWifi);
    }

    // Variable de l'association du message d'erreur et du modele de l'ssid
    public string SsidError
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    // Variable pour récupérer la valeur de l'ssid (Première partie des constructers)
    public string SsidValue
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    // Variable pour avoir un bool si le ssid est entré ou non
    public bool SsidHasError
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    // Variable de l'association du message d'erreur et du modele du mot de passe wifi
    public string PasswordError
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    // Variable pour avoir un bool si le password est entré ou non
    public bool PasswordHasError
    {
        get => GetValue<bool>();
        set => SetValue<bool>(value);
    }

    //Variable du mot de passe du réseau
    public string PasswordValue
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }
    public ObservableCollection<WifiNetwork> SolveTiaListOfNetworks
    {
        get => GetValue<ObservableCollection<WifiNetwork>>();
        set => SetValue(value);
    }

    /// <summary>
    /// Actualiser la liste des wifis SolveTia
    /// </summary>
    public void UpdateListOfSolveTiaWifiNetwork()
    {
        SolveTiaListOfNetworks = WifiNetwork.Select();
    }


    /// <summary>
    /// Computed from VallatraBoxModel on each get. The view refreshes only when UpdateAll is
    /// called.
    /// </summary>
    public List<string> ListOfNetworks => VallatraBoxModel.Instance.ListOfWifis;

    public void UpdateAll()
    {
        OnPropertyChanged(nameof(ListOfNetworks));
    }




    /// <summary>
    /// Envoyer la liste des réseaux à la station et vérifier le resultat
    /// <para>Recuperer tout les ssid 'checké' de la liste dans une nouvelle liste</para>
    /// <para>Désactiver le bouton temporairement</para>
    /// <para>Renvoyer le texte d'enregistrement</para>
    /// <para>Envoyer la trame avec la liste</para>
    /// <para>Attendre 2 seconde</para>
    /// <para>Vérifier si le resultat est ok</para>
    /// <para>Si ok</para>
    /// <para>- Renvoyer le texte de validation</para>
    /// <para>- Envoyer la trame d'obtention du resusltat</para>
    /// <para>- Attendre 2 seconde</para>
    /// <para>- Actualiser les informations</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>- reactiver le bouton</para>
    /// <para>Sinon</para>
    /// <para>- Renvoyer le texte d'erreur</para>
    /// <para>- Attendre 2 seconde</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>- reactiver le bouton</para>
    /// </summary>
    public async void SendToSensor()
    {
        // Only checked networks are sent. Frame 178 carries their count followed by the list
        // itself.
        var selectedWifis = new List<WifiNetwork>();


        for (int i = 0; i < SolveTiaListOfNetworks.Count(); i++)
        {
            if (SolveTiaListOfNetworks[i].IsCheck)
            {
                selectedWifis.Add(SolveTiaListOfNetworks[i]);
            }
        }

        DisableSendButton();
        ValidationText = Resources.Strings.AppRes.wifi_registration;

        await GlobalSession.Instance.UsbService.SendToSensor(
            TramesService.Instance.SerializeWifis(178, selectedWifis.Count, selectedWifis)
        );


        // This wait must cover the sensor's reply, because the result is read from its last
        // response.
        await Task.Delay(2000);
        if (ResultOfWifis().Result == true)
        {
            ValidationText = Resources.Strings.AppRes.wifi_send_validation;

            // On success, frame 240 refreshes the sensor data. Then this view and the pairing
            // summary are notified.
            await GlobalSession.Instance.UsbService.SendToSensor(
            TramesService.Instance.Serialize(240)
            );

            await Task.Delay(2000);
            UpdateAll();
            PairingInformationsVallatraBoxViewModel.Instance.UpdateAll();
            ValidationText = "";
            EnableSendButton();
        }
        else
        {
            ValidationText = Resources.Strings.AppRes.impossible_save_wifi;
            await Task.Delay(2000);
            ValidationText = "";
            EnableSendButton();
        }
    }

    /// <summary>
    /// Renvoyer un booléan en fonction de si la station peut enregistrer les wifis
    /// </summary>
    private async Task<bool> ResultOfWifis()
    {
        if (GlobalSession.Instance.Sensor.LastTrameResponse is not null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            return await Task.FromResult(true);
        }
        else
        {
            return await Task.FromResult(false);
        }
    }
    /// <summary>
    /// Verifier si la liste des réseaux doit être envoyer ou non à la station
    /// </summary>
    public void VerifyIsWifisCanBeSent()
    {
        // Sending needs 1 to 10 checked networks. With none checked the button is disabled and
        // ValidationText is left unchanged. With more than 10 the limit message is shown.
        if (SolveTiaListOfNetworks.Any(w => w.IsCheck))
        {
            if (SolveTiaListOfNetworks.Count(w => w.IsCheck) <= 10)
            {
                EnableSendButton();
                ValidationText = "";
            }
            else
            {
                DisableSendButton();
                ValidationText = Resources.Strings.AppRes.too_many_network_selected;
            }
        }
        else
        {
            DisableSendButton();
        }
    }



    public bool IsEnableButtonSend { get => GetValue<bool>(); set => SetValue(value); }
    public double ButtonSendOpacity { get => GetValue<double>(); set => SetValue(value); }
    /// <summary>
    /// Opacity and enabled state always change together through these two methods.
    /// </summary>
    public void DisableSendButton()
    {
        ButtonSendOpacity = 0.5;
        IsEnableButtonSend = false;
    }
    public void EnableSendButton()
    {
        ButtonSendOpacity = 1.0;
        IsEnableButtonSend = true;
    }

}
