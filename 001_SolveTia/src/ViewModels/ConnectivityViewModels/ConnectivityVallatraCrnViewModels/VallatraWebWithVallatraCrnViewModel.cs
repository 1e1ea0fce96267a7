/*
 * Pairs the Vallatra CRN sensor with the configured VallatraWeb server. PairSensor runs a chain of
 * checks and exchanges: the server is configured, the sensor serial is set, the sensor's Wi-Fi is
 * reachable, the sensor is eligible, a licence is created and sent to the sensor over USB, the
 * licence is paired on the server, and the server domain is sent to the sensor. Each step shows
 * progress through PairingElements, and a failing step ends the run through EndPairingError, which
 * shows the message, waits, and restores the button, loader and PublicDeviceKey; EndPairingSuccess
 * does the same after a success. Sensor answers are read from GlobalSession's LastTrameResponse
 * after fixed delays.
 */
using SolveTia.Appli;
using SolveTia.VallatraWeb;
using SolveTia.VallatraWeb.VallatraWebRequests;
using SolveTia.VallatraWeb.VallatraWebResponses;
using SolveTia.Security;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraCRN;
using SolveTia.Sensors.Trames;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;
using System;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels
{
    /// <summary>
    /// Class who to pair sensor with VallatraWeb server
    /// </summary>
    public class VallatraWebWithVallatraCrnViewModel : BaseViewModel
    {
        #region Properties

        public static VallatraWebWithVallatraCrnViewModel Instance { get; } = new VallatraWebWithVallatraCrnViewModel();

        /// <summary>
        /// IsVisible Pair button
        /// </summary>
        public bool PairButtonEnabled
        {
            // Setting it also raises PairButtonOpacity, which has no value of its own and is
            // derived from this flag.
            get { return GetValue<bool>(); }
            set
            {
                SetValue<bool>(value);
                OnPropertyChanged(nameof(PairButtonOpacity));
            }
        }

        /// <summary>
        /// Opacity of pair button.
        /// </summary>
        public double PairButtonOpacity
        {
            get
            {
                if (this.PairButtonEnabled == false)
                    return 0.5;
                return 1;
            }

        }

        /// <summary>
        /// IsVisible loader.
        /// </summary>
        public bool IsVisibleLoader
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        /// <summary>
        /// Public device key.
        /// </summary>
        public string PublicDeviceKey
        {
            // Must be non-empty by the time PairSensor checks it after sending the licence;
            // nothing in this class fills it, and both end methods clear it.
            set { SetValue<string>(value); }
            get { return GetValue<string>(); }
        }
        #endregion Properties

        #region Commands

        /// <summary>
        /// Pair VallatraWeb server
        /// </summary>
        /// <returns></returns>
        public async Task PairSensor()
        {
            // A server is configured
            if (!string.IsNullOrEmpty(AppSettings.Select().VallatraWebServerValue))
            {
                // From here the button is disabled and the loader shown; every branch below ends
                // in EndPairingError or EndPairingSuccess, which undo this.
                PairingElements(Resources.Strings.AppRes.StartPairing_Title);

                // Rum CRN has serial number
                if (VallatraCrnModel.Instance.Increment != 0)
                {
                    // An empty Wi-Fi list fails straight away; otherwise the sensor itself is
                    // asked whether it has a connection.
                    bool wifiListContainsElements = VallatraCrnModel.Instance.ListOfWifis.Count > 0;
                    if (wifiListContainsElements)
                    {
                        wifiListContainsElements = await CheckIfVallatraCrnHasWifiConnection();
                    }

                    // Has network and wifi connected
                    if (wifiListContainsElements)
                    {

                        SensorRequestJson sensorRequest = new SensorRequestJson(VallatraCrnModel.Instance.Product, VallatraCrnModel.Instance.Variant, VallatraCrnModel.Instance.Increment);
                        // Service results pair a message (Item1) with a parsed response (Item2); a
                        // null Item2 means failure, and Item1 becomes the error text.
                        Tuple<string, CheckSensorResponseJson> responseCheckSensor = await VallatraWebService.Instance.StartPairingSensorEligility(AppSettings.Select().VallatraWebServerValue, sensorRequest);

                        // Server answer
                        if (responseCheckSensor.Item2 != null)
                        {
                            // Sensor does not exist
                            if (!responseCheckSensor.Item2.SensorExist)
                            {
                                // The error text is built by concatenation: sensor name, resource
                                // text, then the server address.
                                await EndPairingError(VallatraCrnModel.Instance.Name + Resources.Strings.AppRes.StartPairing_NotExist + AppSettings.Select().VallatraWebServerValue);
                            }
                            // Sensor exists
                            else
                            {
                                PairingElements(responseCheckSensor.Item1);
                                // Sets the renewal flag on the request when the server reports the
                                // sensor as already paired.
                                sensorRequest.LicenceRenewal = responseCheckSensor.Item2.AlreadyPaired;

                                Tuple<string, CreateLicenceResponseJson> responseLicence = await VallatraWebService.Instance.CreateLicence(AppSettings.Select().VallatraWebServerValue, sensorRequest);

                                // Server has result
                                if (responseLicence.Item2 != null)
                                {
                                    PairingElements(responseLicence.Item1);
                                    // Send license to sensor
                                    await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeLicence(224, responseLicence.Item2));

                                    // The 2-second wait gives PublicDeviceKey time to be filled
                                    // before the check below.
                                    await Task.Delay(2000);

                                    // Check if public device key has been received
                                    if (!string.IsNullOrEmpty(this.PublicDeviceKey))
                                    {
                                        // Send Acquitement to licence
                                        PairLicenceRequestJson requestLicence = new PairLicenceRequestJson(responseLicence.Item2.LicenceId, this.PublicDeviceKey, Crypto.Sha256WithPublicLicenceKeyAndDevice(this.PublicDeviceKey, responseLicence.Item2.LicencePublicKey));
                                        // The acknowledgement carries the licence ID, the device
                                        // key, and a value computed by
                                        // Crypto.Sha256WithPublicLicenceKeyAndDevice from the
                                        // device key and the licence public key.
                                        string responsePairLicence = await VallatraWebService.Instance.PairLicence(AppSettings.Select().VallatraWebServerValue, requestLicence);

                                        // Sensor is paired
                                        if (responsePairLicence == Resources.Strings.AppRes.VallatraWebConstants_Response_Ok_PairLicense)
                                        {
                                            
                                            // Reached only when the server reply matches the OK
                                            // resource string exactly; any other reply is shown as
                                            // the error in the else branch.
                                            PairingElements(responsePairLicence);

                                            // Send VallatraWeb url
                                            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeDomain(226, AppSettings.Select().VallatraWebServerValue));

                                            // Waits 5 seconds before judging the sensor's answer
                                            // to the domain frame.
                                            await Task.Delay(5000);

                                            // Result of Acquitement
                                            if (ResultOfAppairingExchangeWithSensor())
                                            {
                                                await EndPairingSuccess(Resources.Strings.AppRes.StartPairing_Ok);
                                                await Task.Delay(1500);
                                                // The main view refresh runs after the success
                                                // message has been cleared, plus a further 1.5
                                                // seconds.
                                                ConnectivityVallatraCrnMainView.Instance.UpdateAll();
                                            }
                                            else
                                            {
                                                await EndPairingError(Resources.Strings.AppRes.StartPairing_EchecCommunication);
                                            }

                                            // Sent after either outcome of the domain exchange,
                                            // but only once the server has confirmed the licence
                                            // pairing.
                                            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xF0, null, null));
                                        }
                                        // Server failed
                                        else
                                        {
                                            await EndPairingError(responsePairLicence);
                                        }
                                    }
                                    // No public device key
                                    else
                                    {
                                        await this.EndPairingError(Resources.Strings.AppRes.StartPairing_FailedSensor);
                                    }

                                }
                                // Response create licence is null
                                else
                                {
                                    await EndPairingError(responseLicence.Item1);

                                }
                            }
                        }
                        // Response check sensor is null
                        else
                        {
                            await EndPairingError(responseCheckSensor.Item1);
                        }
                    }
                    // Doesn't have wifi Connection
                    else
                    {
                        await this.EndPairingError(Resources.Strings.AppRes.need_riumcrn_wifis);
                    }
                }

                // Vallatra CRN doesn't have serial number. 
                else
                {
                    await this.EndPairingError(Resources.Strings.AppRes.need_riumcrn_serialnumber);
                }
            }
            else
            {
                // With no server configured, this path reports the error without PairingElements
                // having run.
                await EndPairingError(Resources.Strings.AppRes.please_connect_riumweb);
            }

        }

        /// <summary>
        /// Check if Vallatra CRN has wifi connection.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckIfVallatraCrnHasWifiConnection()
        {

            // Asks the sensor with a 0xFA frame and reads its last response after 3 seconds.
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(0xFA, null, null));
            await Task.Delay(3000);

            // Check the last received response.
            if (GlobalSession.Instance.Sensor?.LastTrameResponse != null)
            {
                // Returns true for an accepted response, or for any rejection whose message is
                // none of the three resource messages checked here; no response at all returns
                // false.
                if (GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true
                    || (GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_wifi_on_product
                    && GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_ip_on_product
                    && GlobalSession.Instance.Sensor.LastTrameResponse.Message != Resources.Strings.AppRes.not_temoin_on_product))
                {
                    return await Task.FromResult(true);
                }
            }
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Text of pairing action.
        /// </summary>
        public string TextPairing
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        /// <summary>
        /// Text color of pairing action
        /// </summary>
        public Color TextColorPairing
        {
            // Set by PairingElements and by the two end methods from fixed hex colors; the
            // progress and success colors are identical.
            get { return GetValue<Color>(); }
            set { SetValue<Color>(value); }
        }

        /// <summary>
        /// Result of pairing exchange between Sensor and VallatraWeb server.
        /// </summary>
        /// <returns></returns>
        public bool ResultOfAppairingExchangeWithSensor()
        {
            // Same test as the other result checks: a response must exist and have IsOK set; a
            // null Sensor also gives false.
            return GlobalSession.Instance.Sensor?.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true;
        }

        /// <summary>
        /// Display element while we are on exchanges with VallatraWeb server.
        /// </summary>
        /// <param name="action"></param>
        public void PairingElements(string action)
        {
            // Shows a step in progress: it disables the pair button, shows the loader and writes
            // the text in the same color that EndPairingSuccess uses.
            this.PairButtonEnabled = false;
            this.IsVisibleLoader = true;
            this.TextPairing = action;
            this.TextColorPairing = Color.FromHex("#13b7bb");
        }

        /// <summary>
        /// End pairing with success message.
        /// </summary>
        /// <param name="validation"></param>
        /// <returns></returns>
        public async Task EndPairingSuccess(string validation)
        {
            this.TextPairing = validation;
            this.TextColorPairing = Color.FromHex("#13b7bb");
            // The message stays for 4 seconds before the controls are restored, so PairSensor's
            // awaits take at least that long.
            await Task.Delay(4000);
            this.PairButtonEnabled = true;
            this.IsVisibleLoader = false;
            this.TextPairing = "";
            // Clearing the key means the next run needs a freshly received key before the check
            // that follows the licence send can pass.
            this.PublicDeviceKey = "";
        }

        /// <summary>
        /// End pairing with error message
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public async Task EndPairingError(string error)
        {
            this.TextPairing = error;
            // Same as EndPairingSuccess except for the text color, which marks the message as an
            // error.
            this.TextColorPairing = Color.FromHex("#fc616b");
            await Task.Delay(4000);
            this.PairButtonEnabled = true;
            this.IsVisibleLoader = false;
            this.TextPairing = "";
            this.PublicDeviceKey = "";
        }

        #endregion Commands
    }
}
