using SolveTia.Appli;
using SolveTia.Sensors.Trames;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

/// <summary>
/// Singleton behind the additional options view. It holds two send flows, periodic restitution and
/// optional NTP. Each flow disables its own button until the sensor's answer has been shown.
/// </summary>
public class AdditionalOptionsConnectivityVallatraBoxViewModel : BaseViewModel
{
    public static AdditionalOptionsConnectivityVallatraBoxViewModel Instance { get; } = new AdditionalOptionsConnectivityVallatraBoxViewModel();
    /// <summary>
    /// Read from settings on every get, so the view only sees a change after
    /// UpdateVisibilityOfDatasRestitution raises the notification.
    /// </summary>
    public bool IsVisibleDatasRestitution => AppSettings.Select().IsInternalLicense;

    /// <summary>
    /// The NTP button starts disabled until ActivateButtonNtpSend accepts a server value. The
    /// restitution button starts enabled.
    /// </summary>
    public AdditionalOptionsConnectivityVallatraBoxViewModel()
    {
        // Boutons Send NTP et datas de restitutions
        EnableSendButtonNtp = false;
        EnableSendDatasRestitutionsButton = true;
    }

    /// <summary>
    /// Actualiser la visibilité des datas de Restitutions
    /// </summary>
    public void UpdateVisibilityOfDatasRestitution()
    {
        OnPropertyChanged(nameof(IsVisibleDatasRestitution));
    }

    #region Send datas restitutions
    public double OpacityDatasRestitutionsSendButton =>
    EnableSendDatasRestitutionsButton ? 1.0 : 0.5;


    public bool EnableSendDatasRestitutionsButton
    {
        get => GetValue<bool>();
        set
        {
            SetValue<bool>(value);
            // The opacity has no backing value, so it must be notified here or the button keeps
            // its previous look.
            OnPropertyChanged(nameof(OpacityDatasRestitutionsSendButton));
        }
    }


    // Index selectioné dans la picker liste des Durées
    public int SelectedIndexDuration
    {
        get => GetValue<int>();
        set => SetValue<int>(value);
    }

    // Valeur de la valeur de temps entré à la Picker selectioné dans la picker liste des Durées
    public uint DurationEntryValue
    {
        get => GetValue<uint>();
        set => SetValue<uint>(value);
    }


    /// <summary>
    /// Envoyer les données de restitutions à la station et vérifier le resultat
    /// <para>- Désactiver le bouton temporairement</para>
    /// <para>- Vérifier que la valeur de durée entré n'est pas à 0, si c'est le cas le mettre à 1 pour une validation</para>
    /// <para>- Récupérer l'index sélectioné et le transformer en temps</para>
    /// <para>- Envoyer la trame avec la valeur en seconde de restitution periodique</para>
    /// <para>- Renvoyer le texte de l'enregistrement</para>
    /// <para>- Attendre une seconde</para>
    /// <para>- Vérifier le resultat</para>
    /// </summary>
    public async Task SentRestitutionsDatas()
    {
        EnableSendDatasRestitutionsButton = false;
        var entryValue = (int)DurationEntryValue;
        var selectedItem = SelectedIndexDuration;

        // A zero entry counts as 1 of the selected unit, so a zero period is never sent. For
        // example, index 1 with entry 0 gives 60 seconds.
        ushort TimeInSeconds = (entryValue == 0 ? ValuesInSeconds(selectedItem, 1)
            : ValuesInSeconds(selectedItem, entryValue));

        await GlobalSession.Instance.UsbService.SendToSensor(
            TramesService.Instance.SerializeTrameVallatraWebPeriodRestitutions(202, TimeInSeconds)
        );

        ValidationTextRestitution = Resources.Strings.AppRes.RestitutionsDatas_Alert_Registration;
        // The result is read from the sensor's last response, so this wait must cover the sensor's
        // reply to frame 202.
        await Task.Delay(1000);
        await ResultOfPeriodRestitution();

    }
    /// <summary>
    /// Vérifier le resultat des restitutions périodique
    /// <para>Vérifier que la réponse de la station est ok ou non</para>
    /// <para>Si ok</para>
    /// <para>- Envoyer la requêtes generale pour obtenir les données</para>
    /// <para>- Renvoyer le texte de validation</para>
    /// <para>- Attendre 2 seconde</para>
    /// <para>- Remettre le bouton à Enable = true</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>- Actualiser les informations</para>
    /// <para>Sinon</para>
    /// <para>- Renvoyer le texte d'erreur</para>
    /// <para>- Attendre 3 secondes</para>
    /// <para>- Remettre le bouton à True</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>Renvoyer un Bool=false</para>
    /// </summary>
    private async Task<bool> ResultOfPeriodRestitution()
    {

        // Only a present and OK response counts as success. A missing response takes the failure
        // branch.
        if (GlobalSession.Instance.Sensor.LastTrameResponse is not null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {

            // Frame 240 asks the sensor for its general data again before the whole view is
            // refreshed.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
            ValidationTextRestitution = Resources.Strings.AppRes.RestitutionsDatas_Alert_Registered;
            await Task.Delay(2000);
            EnableSendDatasRestitutionsButton = true;
            ValidationTextRestitution = "";
            ConnectivityVallatraBoxMainView.Instance.UpdateAll();
            return await Task.FromResult(true);
        }
        else
        {
            ValidationTextRestitution = Resources.Strings.AppRes.RestitutionsDatas_Alert_NotRegistered;
            await Task.Delay(3000);
            // The button is re-enabled on both branches, so a refused send never leaves it locked.
            EnableSendDatasRestitutionsButton = true;
            ValidationTextRestitution = "";
            return await Task.FromResult(false);
        }
    }

    /// <summary>
    /// Convertisseur du picker et du temps entré en seconde
    /// </summary>
    /// <param name="selectedItem">La valeur du picker</param>
    /// <param name="durationValue">La valeur numérique de l'entrée</param>
    public ushort ValuesInSeconds(int selectedItem, int durationValue)
    {
        // Index 1 is minutes, 2 hours, 3 days, and any other index is plain seconds. For example,
        // index 2 with value 3 gives 3 * 3600 = 10800.
        ushort convertedSeconds = selectedItem switch
        {
            1 => (ushort)(durationValue * 60),
            2 => (ushort)(durationValue * 60 * 60),
            3 => (ushort)(durationValue * 60 * 60 * 24),
            _ => (ushort)(durationValue),
        };
        return convertedSeconds;
    }

    //Texte de la validation d'envoie des données au sensor
    public string ValidationTextRestitution
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }


    #endregion


    #region optionalNTP

    public double OpacitySendButtonNtp =>
    EnableSendButtonNtp ? 1.0 : 0.5;

    public bool EnableSendButtonNtp
    {
        get => GetValue<bool>();
        set
        {
            SetValue<bool>(value);
            OnPropertyChanged(nameof(OpacitySendButtonNtp));
        }
    }

    public void ActivateButtonNtpSend()
    {
        // Sending is allowed only for a server value of 1 to 256 characters.
        if (NtpValue.Length > 0 && NtpValue.Length <= 256)
        {
            EnableSendButtonNtp = true;
        }
        else
        {
            EnableSendButtonNtp = false;
        }
    }

    //Valeur de l'adresse du serveur NTP
    public string NtpValue
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }

    /// <summary>
    /// Envoyer le NTP à la station et vérifier le resultat
    /// <para>- Désactiver le bouton temporairement</para>
    /// <para>- Envoyer la trame avec le NTP entré</para>
    /// <para>- Renvoyer le texte de l'enregistrement</para>
    /// <para>- Attendre 3 secondes</para>
    /// <para>- Vérifier le resultat</para>
    /// </summary>
    public async Task SentNtp()
    {
        EnableSendButtonNtp = false;
        await GlobalSession.Instance.UsbService.SendToSensor(
            TramesService.Instance.SerializeOptionnalNtp(NtpValue)
        );
        ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_Registration;
        // This three-second wait precedes reading the sensor's response to the NTP frame.
        await Task.Delay(3000);
        await ResultOfNtp();
    }

    /// <summary>
    /// Vérifier le resultat du NTP entré
    /// <para>Vérifier que la réponse de la station est ok ou non</para>
    /// <para>Si ok</para>
    /// <para>- Envoyer la requêtes generale pour obtenir les données</para>
    /// <para>- Renvoyer le texte de validation</para>
    /// <para>- Attendre 2 seconde</para>
    /// <para>- Remettre le bouton à Enable = true</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>- Actualiser les informations</para>
    /// <para>Sinon</para>
    /// <para>- Renvoyer le texte d'erreur</para>
    /// <para>- Attendre 3 secondes</para>
    /// <para>- Remettre le bouton à True</para>
    /// <para>- Clear le texte de validation</para>
    /// <para>Renvoyer un Bool=false</para>
    /// </summary>
    private async Task<bool> ResultOfNtp()
    {


        // Same rule as the restitution result: a missing response counts as a failure.
        if (GlobalSession.Instance.Sensor.LastTrameResponse is not null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {

            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
            ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_Recorded;
            await Task.Delay(2000);
            EnableSendButtonNtp = true;
            ValidationTextNtp = "";
            ConnectivityVallatraBoxMainView.Instance.UpdateAll();
            return await Task.FromResult(true);
        }
        else
        {
            ValidationTextNtp = Resources.Strings.AppRes.NtpOptionnal_Alert_NotRecorded;
            await Task.Delay(3000);
            EnableSendButtonNtp = true;
            ValidationTextNtp = "";
            return await Task.FromResult(false);
        }
    }

    //Texte de la validation d'envoie des données au sensor
    public string ValidationTextNtp
    {
        get => GetValue<string>();
        set => SetValue<string>(value);
    }


    #endregion
}
