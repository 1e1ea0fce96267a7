/*
 * Runs a network diagnostic for a chosen sensor type and server and publishes the results as table
 * rows with status colours. StartDiagnosticNetwork reads the Wi-Fi network list and starts an NTP
 * request whose event handlers record the outcome. It then probes the server's alive endpoint over
 * HTTPS and plain HTTP through RequestPlatform and checks frequency, signal and authentication
 * against the selected sensor's data. SetConclusion then folds the colours into a pass or fail
 * verdict. ActivateButtonDiagnostic keeps ServerValue and the button state in step with the server
 * picker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System.Net.Http;
using System.Threading.Tasks;

using SolveTia.Datas.DiagnosticNetworks;
using SolveTia.Datas.WiFiAvailableNetworks;
using SolveTia.Resources.Strings;
using SolveTia.VallatraWeb;
using SolveTia.Services;
using SolveTia.Views.DiagnosticNetworks;
using Yort.Ntp;

namespace SolveTia.ViewModels
{
    public class DiagnosticNetworkMainViewModel : BaseViewModel
    {
        /// <summary>
        /// Single shared instance. State from one run stays on it until InitDatas clears it at the
        /// start of the next run.
        /// </summary>
        public static readonly DiagnosticNetworkMainViewModel Instance = new();

        public NtpClient _client;
        private Color? _ntpColor;
        /// <summary>
        /// Set only by the NTP event handlers. It is read after both HTTP probes to decide whether
        /// the NTP check got any answer.
        /// </summary>
        private bool NtpResponse;
        private Color? _signalOk ;

        /// <summary>
        /// These are plain fields, not notifying properties. They are read when the result rows are
        /// built at the end of a run, and the colours are also read by SetConclusion.
        /// </summary>
        public string Bssid = "";
        public string SignalText = "";
        public string FrequencyResult = "";
        public Color? FrequencyColor ;
        public string AuthentificationResult = "";
        public Color? AuthentificationTypeColor ;


        /// <summary>
        /// Starts with the table and error message hidden and a client for the default NTP host.
        /// StartDiagnosticNetwork replaces this client on each run.
        /// </summary>
        public DiagnosticNetworkMainViewModel()
        {
            IsVisibleTable = false;
            IsVisibleErrorMessage = false;
            NameOfNtp = "pool.ntp.org";
            _client = new NtpClient(NameOfNtp);
            ConclusionColor = Colors.White;
        }

        public string SsidValue
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public ObservableCollection<NetworkInfo> ListOfNetworkGlobalInfo
        {
            get => GetValue<ObservableCollection<NetworkInfo>>();
            set => SetValue(value);
        }

        public bool IsVisibleErrorMessage
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string Port443Result
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsVisibleTable
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        // Permet d'ouvrir un client
        private async Task RequestPlatform(string uri,
            Func<HttpResponseMessage, bool> okCondition,
            Action<HttpResponseMessage> actionOk,
            Action<HttpResponseMessage> actionKo,
            Action actionTimeOut, Action<Exception> exceptionAction)
        {
            // Redirects are not followed, so a redirecting response arrives with its own status
            // code and goes to actionKo unless okCondition accepts it. The 4-second timeout bounds
            // each probe.
            var client = new HttpClient(new HttpClientHandler() { AllowAutoRedirect = false });
            client.Timeout = TimeSpan.FromSeconds(4);

            try
            {

                // Any task status other than RanToCompletion, whether the request was cancelled by
                // the timeout or faulted, goes to actionTimeOut. Exceptions thrown inside the
                // continuation, including those from the callbacks, are rethrown by the await and
                // reach exceptionAction.
                await client.GetAsync(uri).ContinueWith(t =>
                {
                    if (t.Status == TaskStatus.RanToCompletion)
                    {

                        var msg = t.Result;
                        if (okCondition(msg))
                        {
                            actionOk(msg);
                        }
                        else
                        {
                            actionKo(msg);
                        }
                    }
                    else
                    {
                        actionTimeOut();
                    }
                });
            }
            catch (Exception e)
            {
                exceptionAction(e);
            }

        }

        public async void StartDiagnosticNetwork()
        {
            // The button stays disabled for the whole run. Either SetConclusion or the branch with
            // an empty network list re-enables it.
            NtpResponse = false;
            IsEnableButtonDiagnostic = false;
            // Clears the previous run's results first, so none of its colours carry into this
            // run's conclusion.
            InitDatas();
            List<Windows.Devices.WiFi.WiFiAvailableNetwork> listOfSsid = WiFiAvailableNetworkManager.GetListOfSameSsiddConnected();
            // A negative selection is clamped to 0 before it is used to index
            // ListOfSensorsDiagnosticDatasItem.
            if (SelectedSensor < 0)
            {
                SelectedSensor = 0;
            }
            if (listOfSsid.Count > 0)
            {
                Bssid = "";
                NameOfNtp = string.IsNullOrEmpty(NameOfNtp) ? "pool.ntp.org" : NameOfNtp;
                // A fresh client is built on each run, so the handlers below attach only to this
                // run's request. The host name falls back to the default when it is empty.
                _client = new NtpClient(NameOfNtp);
                _client.TimeReceived += Client_TimeReceived;
                _client.ErrorOccurred += Client_ErrorOccurred;
                // The request starts without being awaited. Its result arrives later through
                // Client_TimeReceived or Client_ErrorOccurred while the HTTP probes run.
                _client.BeginRequestTime();
                SsidValue = listOfSsid[0].Ssid;
                // With four networks A, B, C and D this gives "A - B ... + 2". With one or two
                // networks, all their BSSIDs are joined.
                if (listOfSsid.Count > 2)
                {
                    Bssid = listOfSsid[0].Bssid + " - " + listOfSsid[1].Bssid + " ... + " + (listOfSsid.Count - 2);
                }
                else
                {
                    Bssid = string.Join("   -   ", listOfSsid.Select(e => e.Bssid));
                }

                // The HTTPS probe counts only status 200 as OK. These callbacks set the port 443
                // properties directly.
                await RequestPlatform($"{ServerValue}{VallatraWebConstants.ApiAlive}", (msg) => msg.StatusCode == HttpStatusCode.OK,
                (msg) =>
                {
                    Port443Result = $"OK : {ServerValue}{VallatraWebConstants.ApiAlive} port 443";
                    Port443Color = DiagnosticNetworkConstants.GreenColor;
                }, (msg) =>
                {
                    Port443Result = $"KO : {ServerValue}{VallatraWebConstants.ApiAlive} port 443 - Error : {msg.StatusCode}";
                    Port443Color = DiagnosticNetworkConstants.RedColor;
                }
                , () =>
                {
                    Port443Result = $"KO - TimeOut : {ServerValue}{VallatraWebConstants.ApiAlive} port 443";
                    Port443Color = DiagnosticNetworkConstants.RedColor;
                },
                (ex) =>
                {
                    Port443Result = $"KO - Exception : {ServerValue}{VallatraWebConstants.ApiAlive} port 443";
                    Port443Color = DiagnosticNetworkConstants.RedColor;
                });


                ServerHttp = ServerValue;
                var val = "https://";
                if (ServerValue.StartsWith(val))
                {
                    string noProtocol = ServerValue.Remove(0, val.Length);
                    ServerHttp = $"http://{noProtocol}";
                }
                // Except for the exception callback, the port 80 callbacks post their updates to
                // the main thread instead of setting the properties directly.
                await RequestPlatform($"{ServerHttp}{VallatraWebConstants.ApiAlive}", (msg) => msg.StatusCode == HttpStatusCode.OK, Port80_OK,
                (msg) =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Port80Result = $"KO : {ServerHttp}{VallatraWebConstants.ApiAlive} port 80 Error :{msg.StatusCode}";
                        Port80Color = DiagnosticNetworkConstants.RedColor;
                    });
                }, () =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Port80Result = $"KO - TimeOut : {ServerHttp}{VallatraWebConstants.ApiAlive} port 80";
                        Port80Color = DiagnosticNetworkConstants.RedColor;
                    });
                },
                (ex) =>
                {
                    Port80Result = $"KO - Exception : {ServerHttp}{VallatraWebConstants.ApiAlive} port 80";
                    Port80Color = DiagnosticNetworkConstants.RedColor;
                });
                // Frequency
                // frequency des appareil 
                if (WiFiAvailableNetworkManager.ContainsGoodFrequence(listOfSsid, ListOfSensorsDiagnosticDatasItem[SelectedSensor].ListOfFrequencies))
                {
                    FrequencyColor = DiagnosticNetworkConstants.GreenColor;
                    FrequencyResult = AppRes.DiagnosticMainView_TableText_Supported ?? "";
                }

                else
                {
                    if (WiFiAvailableNetworkManager.ContainsBadFrequence(listOfSsid, ListOfSensorsDiagnosticDatasItem[SelectedSensor].ListOfFrequencies))
                    {
                        FrequencyColor = DiagnosticNetworkConstants.RedColor;
                        FrequencyResult = AppRes.DiagnosticMainView_TableText_Unsupported ?? "";
                    }
                    else
                    {
                        FrequencyColor = DiagnosticNetworkConstants.OrangeColor;
                        if (listOfSsid.Count < 3)
                        {
                            // Dividing kilohertz by 1,000,000 gives gigahertz, rounded to one
                            // decimal, so 2,437,000 kHz shows as 2.4 Ghz. One or two networks are
                            // all listed, and with three or more only the first two appear.
                            FrequencyResult = $"{AppRes.indecis} " + string.Join(" - ", listOfSsid.Select(e => $"{Math.Round(e.ChannelCenterFrequencyInKilohertz / 1000000.0, 1)} Ghz"));
                        }
                        else
                        {
                            FrequencyResult = $"{AppRes.indecis} {Math.Round(listOfSsid[0].ChannelCenterFrequencyInKilohertz / 1000000.0, 1)} Ghz - {Math.Round(listOfSsid[1].ChannelCenterFrequencyInKilohertz / 1000000.0, 1)} Ghz";
                        }
                    }
                }

                // Signal strengh

                var result = NetworkTester.TestSignal(listOfSsid);
                // Item1 is the row colour and Item2 is its text. SetConclusion accepts either
                // green or orange for this colour.
                _signalOk = result.Item1;
                SignalText = result.Item2;

                // Authentification type
                if (NetworkTester.TestAuthenticationType(ListOfSensorsDiagnosticDatasItem[SelectedSensor]))
                {
                    AuthentificationTypeColor = DiagnosticNetworkConstants.GreenColor;
                    AuthentificationResult = AppRes.DiagnosticMainView_TableText_Supported + " (WPA2)";
                }
                else
                {
                    AuthentificationTypeColor = DiagnosticNetworkConstants.RedColor;
                    // The failure text appends the connected network's authentication type as
                    // WifiService reports it.
                    AuthentificationResult = $"{AppRes.DiagnosticMainView_TableText_Unsupported} {WifiService.GetConnectedNetworkAuthenticationType()}";
                }

                // If neither NTP handler has fired by this point, the check is reported as having
                // no response.
                if (!NtpResponse)
                {
                    ResultNtp = "KO : No response";
                    _ntpColor = DiagnosticNetworkConstants.RedColor;
                }

                // Affichage des résultats
                ListOfNetworkGlobalInfo = new ObservableCollection<NetworkInfo>();
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkInformationTable_CellText_Ssid, SsidValue, DiagnosticNetworkConstants.GreyColor));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkInformationTable_CellText_MacWifiAccessPoint, Bssid, DiagnosticNetworkConstants.GreyColor));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_Ntp, ResultNtp, _ntpColor));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_Port80, Port80Result, Port80Color));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_Port443, Port443Result, Port443Color));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_Signal, SignalText, _signalOk));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_Frequency, FrequencyResult, FrequencyColor));
                ListOfNetworkGlobalInfo.Add(new NetworkInfo(AppRes.DiagnosticNetworkResultTable_TableText_AuthenticationType, AuthentificationResult, AuthentificationTypeColor));
                // SetConclusion runs after every row is built because it reads the same colours.
                // It also re-enables the button.
                SetConclusion();

                IsVisibleTable = true;
            }
            else
            {
                // When the network list is empty, no probes run. Only the error message is shown
                // and the button is re-enabled.
                IsVisibleTable = false;
                IsEnableButtonDiagnostic = true;
                IsVisibleErrorMessage = true;
            }

        }

        public void Export()
        {
            DiagnosticNetworkExporter.ExportDiagnosticNetworkExporter();
        }

        /// <summary>
        /// Colours reset to null or white, so a green colour from an earlier run cannot satisfy
        /// SetConclusion.
        /// </summary>
        public void InitDatas()
        {
            ResultNtp = "";
            _ntpColor = null;
            NtpResponse = false;
            Port80Color = Colors.White;
            Port80Result = "";
            Port443Color = Colors.White;
            Port443Result = "";
            FrequencyColor = null;
            AuthentificationTypeColor = null;
            SsidValue = "";
            ConclusionResult = "";
            ConclusionColor = Colors.White;
            IsVisibleTable = false;
            IsVisibleErrorMessage = false;
            ListOfNetworkGlobalInfo = new ObservableCollection<NetworkInfo>();
        }

        public Color Port80Color
        {
            get => GetValue<Color>();
            set => SetValue(value);
        }

        public Color Port443Color
        {
            get => GetValue<Color>();
            set => SetValue(value);
        }

        public string ServerHttp
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// A new list is built on each read, so IndexOf and indexing in ActivateButtonDiagnostic
        /// always see this fixed order.
        /// </summary>
        public ObservableCollection<string> ListOfServers
        {
            get
            {
                return new ObservableCollection<string>()
                {
                    VallatraWebConstants.Rel,
                    VallatraWebConstants.App,
                    VallatraWebConstants.RaysUp,
                    VallatraWebConstants.CtrlQual,
                    VallatraWebConstants.Rie,
                    VallatraWebConstants.Personalized
                };
            }
        }

        public string ServerValue
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string PersonalizedServerValue
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public bool IsVisibleServerEntry
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public List<DiagnosticDatasItem> ListOfSensorsDiagnosticDatasItem
        {
            // Returns a new list on every read, indexed by SelectedSensor. Each entry holds one
            // frequency range tuple and the supported authentication types as enum name strings,
            // which TestAuthenticationType receives with the item.
            get => new()
            {
                new DiagnosticDatasItem()
                {
                    Name = "VallatraBox / Riumbox 2",
                    ListOfFrequencies = new List<Tuple<int, int>>()
                    {
                        new Tuple<int, int>(2401, 2484)
                    },
                    ListOfAuthenticationTypeSupported = new List<string>()
                    {
                        Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2PSK.ToString(),
                        Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2NextGenerationEnterprise.ToString()
                    }

                },
                new DiagnosticDatasItem()
                {
                    Name = "VallatraCrn",
                    ListOfFrequencies = new List<Tuple<int, int>>()
                    {
                        new Tuple<int, int>(2401, 2484)
                    },
                    ListOfAuthenticationTypeSupported = new List<string>()
                    {
                                Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2PSK.ToString(),
                                Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2NextGenerationEnterprise.ToString()
                    }
                },
                new DiagnosticDatasItem()
                {
                    Name = "VallatraOp",
                    ListOfFrequencies = new List<Tuple<int, int>>()
                    {
                        new Tuple<int, int>(2401, 2484)
                    },
                    ListOfAuthenticationTypeSupported = new List<string>()
                    {
                            Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2PSK.ToString(),
                            Windows.Networking.Connectivity.NetworkAuthenticationType.Wpa2NextGenerationEnterprise.ToString()
                    }
                }
            };
        }

        public int SelectedSensor
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public bool IsEnableButtonDiagnostic
        {
            get => GetValue<bool>();
            set
            {
                SetValue(value);
                // OpacityButtonDiagnostic is derived from this flag, so its change is raised here
                // as well. Enabled gives an opacity of 1 and disabled gives 0.5.
                OnPropertyChanged(nameof(OpacityButtonDiagnostic));
            }
        }

        public double OpacityButtonDiagnostic
        {
            get => IsEnableButtonDiagnostic ? 1 : 0.5;
        }

        public string NameOfNtp
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string ResultNtp
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        private void Client_ErrorOccurred(object sender, NtpNetworkErrorEventArgs e)
        {
            // Setting NtpResponse to true marks that the request got an answer, even an error, so
            // the "No response" fallback is skipped.
            ResultNtp = $"KO : {e.Exception.Message}";
            _ntpColor = DiagnosticNetworkConstants.RedColor;
            NtpResponse = true;
        }

        private void Client_TimeReceived(object sender, NtpTimeReceivedEventArgs e)
        {
            // The received time is shown in local time with invariant-culture formatting.
            ResultNtp = $"OK : {e.CurrentTime.ToLocalTime().ToString(CultureInfo.InvariantCulture)}";
            _ntpColor = DiagnosticNetworkConstants.GreenColor;
            NtpResponse = true;
        }

        public string Port80Result
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        void Port80_OK(HttpResponseMessage msg)
        {
            // Posted to the main thread because the HTTP continuation may run on a background
            // thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Port80Result = $"OK : {ServerHttp}{VallatraWebConstants.ApiAlive} port 80";
                Port80Color = DiagnosticNetworkConstants.GreenColor;
            });
        }

        /// <summary>
        /// With private setters, only this class writes the verdict, through SetConclusion,
        /// InitDatas and the constructor's initial white colour.
        /// </summary>
        public string ConclusionResult
        {
            get => GetValue<string>();
            private set => SetValue(value);
        }

        public Color ConclusionColor
        {
            get => GetValue<Color>();
            private set => SetValue(value);
        }

        public void SetConclusion()
        {
            // A pass requires green NTP, port 80, port 443 and authentication, while signal and
            // frequency may also be orange. Anything else fails, including a colour that is still
            // null.
            if (_ntpColor == DiagnosticNetworkConstants.GreenColor
                && Port80Color == DiagnosticNetworkConstants.GreenColor
                && Port443Color == DiagnosticNetworkConstants.GreenColor
                && (_signalOk == DiagnosticNetworkConstants.GreenColor || _signalOk == DiagnosticNetworkConstants.OrangeColor)
                && (FrequencyColor == DiagnosticNetworkConstants.GreenColor || FrequencyColor == DiagnosticNetworkConstants.OrangeColor)
                && AuthentificationTypeColor == DiagnosticNetworkConstants.GreenColor)
            {
                ConclusionColor = DiagnosticNetworkConstants.GreenColor;
                ConclusionResult = AppRes.success_diagnostic;
            }
            else
            {
                ConclusionColor = DiagnosticNetworkConstants.RedColor;
                ConclusionResult = AppRes.echec_diagnostic;
            }

            // Runs on both outcomes and ends the run that StartDiagnosticNetwork began.
            IsEnableButtonDiagnostic = true;
        }

        public int SelectedIndexServer
        {
            get => GetValue<int>();
            set => SetValue(value);
        }

        public void ActivateButtonDiagnostic()
        {
            // The personalised entry is detected by its position in ListOfServers. It enables the
            // button only once a custom server has been entered, and then copies that server into
            // ServerValue.
            if (SelectedIndexServer == ListOfServers.IndexOf(VallatraWebConstants.Personalized))
            {
                IsVisibleServerEntry = true;
                if (!string.IsNullOrEmpty(PersonalizedServerValue))
                {
                    IsEnableButtonDiagnostic = true;
                    ServerValue = PersonalizedServerValue;
                }
                else
                {
                    IsEnableButtonDiagnostic = false;
                }
            }
            else
            {
                // Any other choice takes the server string at the selected index and hides the
                // custom entry.
                ServerValue = ListOfServers[SelectedIndexServer];
                IsVisibleServerEntry = false;
                IsEnableButtonDiagnostic = true;
            }
        }
    }
}
