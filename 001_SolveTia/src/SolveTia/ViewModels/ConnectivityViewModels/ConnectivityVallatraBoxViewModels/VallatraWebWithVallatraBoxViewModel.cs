/*
 * Runs the step-by-step pairing of a VallatraBox with the VallatraWeb server chosen in the app
 * settings, and drives the loader, message and button shown while it runs. PairSensor chains the
 * steps in order: box wifi state, server eligibility, licence creation, licence frame to the box,
 * licence pairing on the server, then the domain frame to the box. Each step shows its text
 * through PairingElements. Every failing branch ends in EndPairingError and the success branch in
 * EndPairingSuccess, and both of these re-enable the button and clear PublicDeviceKey after four
 * seconds.
 */
using SolveTia.Appli;
using SolveTia.VallatraWeb.VallatraWebRequests;
using SolveTia.VallatraWeb;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Sensors.Trames;
using SolveTia.ViewModels.LicencesViewModels;
using SolveTia.Security;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;
using Microsoft.Maui.Graphics;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

public class VallatraWebWithVallatraBoxViewModel : BaseViewModel
{
    public static VallatraWebWithVallatraBoxViewModel Instance { get; } = new VallatraWebWithVallatraBoxViewModel();


    /// <summary>
    /// Setting this also notifies PairButtonOpacity, so the half-opacity look follows the enabled
    /// state without a separate call.
    /// </summary>
    public bool PairButtonEnabled { get => GetValue<bool>(); set { SetValue<bool>(value); OnPropertyChanged(nameof(PairButtonOpacity)); } }
    public double PairButtonOpacity => PairButtonEnabled ? 1.0 : 0.5;
    public bool IsVisibleLoader { get => GetValue<bool>(); set => SetValue<bool>(value); }
    /// <summary>
    /// Must be non-empty once the wait after the licence frame ends, or pairing stops with the
    /// failed-sensor message. Both end methods clear it, so every attempt needs a new value.
    /// </summary>
    public string PublicDeviceKey { get => GetValue<string>(); set => SetValue<string>(value); }

    /// <summary>
    /// Commande de pairage avec riumweb
    /// </summary>
    public async Task PairSensor()
    {
        // An empty server value stops at once with the fixed message below, before the loader is
        // ever shown.
        if (!string.IsNullOrEmpty(AppSettings.Select().VallatraWebServerValue))
        {
            PairingElements(Resources.Strings.AppRes.StartPairing_Title);

            // An increment of 0 stops pairing with the serial-number message before anything is
            // sent to the box or server.
            if (VallatraBoxModel.Instance.Increment != 0)
            {
                // With no stored box wifis, the box check is skipped and pairing ends with the
                // need-wifis message.
                bool hasWifis = VallatraBoxModel.Instance.ListOfWifis.Count > 0;
                if (hasWifis)
                {
                    hasWifis = await CheckIfVallatraBoxHasWifiConnection();
                }

                if (hasWifis)
                {
                    // The same request object is reused: the eligibility answer sets its
                    // LicenceRenewal before it is sent again to create the licence.
                    var sensorRequest = new SensorRequestJson(VallatraBoxModel.Instance.Product, VallatraBoxModel.Instance.Variant, VallatraBoxModel.Instance.Increment);
                    var tupleCheckResponse = await VallatraWebService.Instance.StartPairingSensorEligility(AppSettings.Select().VallatraWebServerValue, sensorRequest);
                    // A null second item means the call failed, and the first item is then shown
                    // as the error. On success, the first item becomes the next step's progress
                    // text.
                    if (tupleCheckResponse.Item2 != null)
                    {
                        if (!tupleCheckResponse.Item2.SensorExist)
                        {
                            await EndPairingError(VallatraBoxModel.Instance.Name + Resources.Strings.AppRes.StartPairing_NotExist + AppSettings.Select().VallatraWebServerValue);
                        }
                        else
                        {
                            PairingElements(tupleCheckResponse.Item1);
                            sensorRequest.LicenceRenewal = tupleCheckResponse.Item2.AlreadyPaired;
                            var tupleLicence = await VallatraWebService.Instance.CreateLicence(AppSettings.Select().VallatraWebServerValue, sensorRequest);
                            if (tupleLicence.Item2 != null)
                            {
                                PairingElements(tupleLicence.Item1);
                                // The licence goes to the box first, and the two-second wait comes
                                // before PublicDeviceKey is read.
                                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeLicence(224, tupleLicence.Item2));
                                await Task.Delay(2000);
                                if (!string.IsNullOrEmpty(PublicDeviceKey))
                                {
                                    var pairLicenceRequest = new PairLicenceRequestJson(tupleLicence.Item2.LicenceId, PublicDeviceKey,
                                        Crypto.Sha256WithPublicLicenceKeyAndDevice(PublicDeviceKey, tupleLicence.Item2.LicencePublicKey));

                                    var responsePairLicence = await VallatraWebService.Instance.PairLicence(AppSettings.Select().VallatraWebServerValue, pairLicenceRequest);
                                    // Success is a string match with the localized OK constant;
                                    // any other returned text is shown as the failure message.
                                    if (responsePairLicence == Resources.Strings.AppRes.VallatraWebConstants_Response_Ok_PairLicense)
                                    {
                                        PairingElements(responsePairLicence);
                                        // After the domain frame, the five-second wait comes
                                        // before the result check, which reads the latest stored
                                        // response rather than a reply tied to this frame.
                                        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeDomain(226, AppSettings.Select().VallatraWebServerValue));
                                        await Task.Delay(5000);
                                        if (ResultOfAppairingExchangeWithSensor())
                                        {
                                            // The success message is held for four seconds before
                                            // frame 240 is sent and the main view refreshed. The
                                            // whole success path therefore waits about 2 + 5 + 4 +
                                            // 1.5 = 12.5 seconds, besides network time.
                                            await EndPairingSuccess(Resources.Strings.AppRes.StartPairing_Ok);
                                            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                                            await Task.Delay(1500);
                                            ConnectivityVallatraBoxMainView.Instance.UpdateAll();
                                        }
                                        else
                                        {
                                            await EndPairingError(Resources.Strings.AppRes.StartPairing_EchecCommunication);
                                        }
                                    }
                                    else
                                    {
                                        await EndPairingError(responsePairLicence);
                                    }
                                }
                                else
                                {
                                    await EndPairingError(Resources.Strings.AppRes.StartPairing_FailedSensor);
                                }
                            }
                            else
                            {
                                await EndPairingError(tupleLicence.Item1);
                            }
                        }
                    }
                    else
                    {
                        await EndPairingError(tupleCheckResponse.Item1);
                    }
                }
                else
                {
                    await EndPairingError(Resources.Strings.AppRes.need_riumbox_wifis);
                }
            }
            else
            {
                await EndPairingError(Resources.Strings.AppRes.need_riumbox_serialnumber);
            }
        }
        else
        {
            await EndPairingError("Veuillez vous connecter à un serveur VallatraWeb, via le bouton VallatraWeb du menu gauche");
        }
    }

    /// <summary>
    /// Returns true without asking the box when the current server is not in the dashboard's server
    /// list. Otherwise it sends frame 250, waits three seconds and accepts either an OK response or
    /// a non-OK one whose message differs from each of the three product messages below. A missing
    /// sensor or response gives false.
    /// </summary>
    private async Task<bool> CheckIfVallatraBoxHasWifiConnection()
    {
        if (VallatraWebDashBoardPopUpViewModel.Instance.ListOfServers.Contains(AppSettings.Select().VallatraWebServerValue))
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(250));
            await Task.Delay(3000);

            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null &&
                (GlobalSession.Instance.Sensor.LastTrameResponse.IsOK ||
                (GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_wifi_on_product &&
                GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_ip_on_product &&
                GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_temoin_on_product)))
            {
                return await Task.FromResult(true);
            }
        }
        else
        {
            return await Task.FromResult(true);
        }
        return await Task.FromResult(false);
    }

    //Text lors du pairage
    public string TextPairing { get => GetValue<string>(); set => SetValue<string>(value); }

    public Microsoft.Maui.Graphics.Color TextColorPairing { get => GetValue<Microsoft.Maui.Graphics.Color>(); set => SetValue<Microsoft.Maui.Graphics.Color>(value); }

    /// <summary>
    /// True only when a response exists and is OK; a null sensor also gives false through the
    /// null-conditional access.
    /// </summary>
    public bool ResultOfAppairingExchangeWithSensor()
    {
        if (GlobalSession.Instance.Sensor?.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Afficher les élements du pairage 
    /// </summary>
    /// <param name="action">l'action en cours du sensor</param>
    public void PairingElements(string action)
    {
        // Called at each step, so the button stays disabled and the loader visible for the whole
        // chain; only the two end methods undo this.
        PairButtonEnabled = false;
        IsVisibleLoader = true;
        TextPairing = action;
        TextColorPairing = Color.FromHex("#13b7bb");
    }

    /// <summary>
    /// Fin du pairage réussi, boutton activé et loader désactivé
    /// </summary>
    /// <param name="validation">La phrase de validation ok</param>
    public async Task EndPairingSuccess(string validation)
    {
        TextPairing = validation;
        TextColorPairing = Color.FromHex("#13b7bb");

        // The message stays four seconds before the button, loader, text and device key are reset.
        await Task.Delay(4000);

        PairButtonEnabled = true;
        IsVisibleLoader = false;
        TextPairing = "";
        PublicDeviceKey = "";
    }

    /// <summary>
    ///  Fin du pairage en cas de problèmes, boutton activé et loader désactivé
    /// </summary>
    /// <param name="error">La phrase d'erreur</param>
    public async Task EndPairingError(string error)
    {
        TextPairing = error;
        TextColorPairing = Color.FromHex("#fc616b");
        // Uses a different text color from the progress and success states, then follows the same
        // four-second reset.
        await Task.Delay(4000);

        PairButtonEnabled = true;
        IsVisibleLoader = false;
        TextPairing = "";
        PublicDeviceKey = "";
    }
}
