/*
 * Talks to the current VallatraWeb server over HTTP for login, logout, session check, sensor
 * eligibility, licence creation and licence pairing. Login stores the session cookie, server URL
 * and licence flags in AppSettings; later calls read that cookie back and send it as a Cookie
 * header, and logout clears those settings. Most calls first probe the server's alive route. If
 * that probe fails, they probe the internet to choose between a server-unreachable and a
 * no-internet message. Results come back as localized AppRes strings, sometimes paired with a
 * parsed body, so callers must compare them with those strings.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Org.BouncyCastle.Bcpg.OpenPgp;
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.VallatraWeb.VallatraWebRequests;
using SolveTia.VallatraWeb.VallatraWebResponses;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.LicencesViewModels;

namespace SolveTia.VallatraWeb
{
    public class VallatraWebService
    {
        /// <summary>
        /// Shared instance; the class has no fields, so all state persists through AppSettings.
        /// </summary>
        public static VallatraWebService Instance { get; } = new VallatraWebService();

        // On vérifie si l'on peut accéder à un serveur renseigné
        public async Task<bool> GetServerState(String url)
        {
            // True only for 200 or 201 within 4 seconds; any exception, including a timeout or a
            // malformed URL, gives false.
            try
            {
                var client = new HttpClient()
                {
                    Timeout = TimeSpan.FromSeconds(4)
                };

                var response = await client.GetAsync(new Uri(url + VallatraWebConstants.ApiAlive));
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    return await Task.FromResult(true);
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Savoir si on a accès à une connexion internet
        public async Task<bool> GetInternetState()
        {
            try
            {
                // No timeout is set, so HttpClient's default applies and this check can wait far
                // longer than the 4-second server probe.
                var client = new HttpClient();
                using (var res = await client.GetAsync("https://www.google.com/"))
                {
                    // Any non-2xx status throws and ends in false; a 2xx status other than 200,
                    // such as 204, returns false without throwing.
                    res.EnsureSuccessStatusCode(); 
                    return res.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void DisconnectToVallatraWeb(String url)
        {
            // Requête vers la route spécifique pour la déconnexion du service VallatraWeb
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url + VallatraWebConstants.UrlDisconnect));
            // The cookie is read here, before the settings below are cleared; clearing first would
            // send an empty cookie.
            request.Headers.Add("Cookie", AppSettings.Select().VallatraWebCookie);
            request.ContentType = "application/json";
            request.Method = "POST";
            request.ContentLength = 0;
            try
            {
                // A WebException, such as an error status or no connection, is ignored, so the
                // local logout below still proceeds.
                using (request.GetResponse()) { }
            }
            catch (WebException)
            {
            }
            
            // On vides les différents paramètres de l'application relatifs à VallatraWeb
            var appSettings = AppSettings.Select();
            // Clearing the cookie and server URL makes CheckIfCookieIsValid return false until the
            // next login.
            appSettings.VallatraWebUsername = "";
            appSettings.VallatraWebCookie = "";
            appSettings.VallatraWebServerValue = "";
            appSettings.DateLicenceVallatraWeb = null;
            appSettings.Update();

            // On retourne à la page de connexion
            VallatraWebDashBoardPopUpViewModel.Instance.CleanEntries();
        }

        // Partie pour vérifier l'éligibilité du capteurs pour le appairage soft côté VallatraWeb
        public async Task<Tuple<String, CheckSensorResponseJson>> StartPairingSensorEligility(string url, SensorRequestJson sensorRequestJson)
        {
            try
            {
                // Only a reachable server gets the request; otherwise GetInternetState decides
                // which unreachable message to return.
                if(await GetServerState(url))
                {
                    string jsonSensorRequestJson = JsonConvert.SerializeObject(sensorRequestJson);
                    HttpClient client = new HttpClient();
                    client.DefaultRequestHeaders.Add("Cookie", AppSettings.Select().VallatraWebCookie);
                    client.Timeout = TimeSpan.FromSeconds(4);
                    StringContent content = new StringContent(jsonSensorRequestJson, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync(new Uri(url + VallatraWebConstants.UrlCheckSensor), content);
                    // Only 201 counts as success here. A 200 falls through and returns the text
                    // "OK" with a null body. Any other unmapped status returns its enum name, for
                    // example "NotFound" for 404.
                    if (response.StatusCode == HttpStatusCode.Created)
                    {
                        CheckSensorResponseJson checkSensorResponseJson = JsonConvert.DeserializeObject<CheckSensorResponseJson>(await response.Content.ReadAsStringAsync());
                        return new Tuple<String, CheckSensorResponseJson>(AppRes.VallatraWebConstants_Response_Ok_Eligibility, checkSensorResponseJson);
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return new Tuple<String, CheckSensorResponseJson>(AppRes.VallatraWebConstants_Response_NotConnected_Eligibility, null);
                    }
                    else if (response.StatusCode == HttpStatusCode.BadRequest)
                    {
                        return new Tuple<String, CheckSensorResponseJson>(AppRes.VallatraWebConstants_Response_IncorrectFormat_Eligibility, null);
                    }
                        // D'autres messages dépendant du code d'erreur
                        return new Tuple<String, CheckSensorResponseJson>(response.StatusCode.ToString(), null);
                    }
                    else
                    {
                        // Reached when the alive probe fails: if the internet is reachable the
                        // server is at fault, and if not the device is offline.
                        if (await GetInternetState())
                        {
                            return new Tuple<String, CheckSensorResponseJson>(AppRes.VallatraWebConnectionPopUp_InaccessServer, null);
                        }
                        return new Tuple<String, CheckSensorResponseJson>(AppRes.VallatraWebConnectionPopUp_NotInternet, null);
                    }
            }
            catch (WebException ex)
            {
                // Only a WebException with Timeout status maps to "TimeOut"; other WebExceptions
                // are rethrown, and other exception types propagate uncaught.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    // Gérer le délai d'attente expiré
                    return new Tuple<String, CheckSensorResponseJson>("TimeOut", null);
                }
                else
                {
                    // Gérer d'autres types d'exceptions
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the eligibility check, both 200 and 201 count as success here and 403 has its own
        /// message; there is no try/catch, so exceptions from the post reach the caller.
        /// </summary>
        public async Task<Tuple<String, CreateLicenceResponseJson>> CreateLicence(string url, SensorRequestJson sensorRequest)
        {
            if (await GetServerState(url))
            {
                string jsonData = JsonConvert.SerializeObject(sensorRequest);
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Add("Cookie", AppSettings.Select().VallatraWebCookie);
                client.Timeout = TimeSpan.FromSeconds(4);
                StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(new Uri(url + VallatraWebConstants.UrlCreateLicence), content);
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
                {
                    CreateLicenceResponseJson createLicenceResponseJson = JsonConvert.DeserializeObject<CreateLicenceResponseJson>(await response.Content.ReadAsStringAsync());
                    return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConstants_Response_Ok_CreateLicence, createLicenceResponseJson);
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConstants_Response_NotConnected_CreateLicence, null);
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConstants_Response_IncorrectFormat_CreateLicence, null);
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConstants_Response_Forbidden_CreateLicence, null);
                }
                return new Tuple<String, CreateLicenceResponseJson>(response.StatusCode.ToString(), null);
            }
            else
            {
                if (await GetInternetState())
                {
                    return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConnectionPopUp_InaccessServer, null);
                }
                return new Tuple<String, CreateLicenceResponseJson>(AppRes.VallatraWebConnectionPopUp_NotInternet, null);
            }
        }

        /// <summary>
        /// Returns only a message string, and only 201 counts as success, so the caller must
        /// compare the result with VallatraWebConstants_Response_Ok_PairLicense.
        /// </summary>
        public async Task<String> PairLicence(string url, PairLicenceRequestJson licenceResponse)
        {
            if (await GetServerState(url))
            {
                string jsonData = JsonConvert.SerializeObject(licenceResponse);
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Add("Cookie", AppSettings.Select().VallatraWebCookie);
                client.Timeout = TimeSpan.FromSeconds(4);
                StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(new Uri(url + VallatraWebConstants.UrlPairLicence), content);
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    return AppRes.VallatraWebConstants_Response_Ok_PairLicense;
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return AppRes.VallatraWebConstants_Response_NotConnected_PairLicense;
                }
                else if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    return AppRes.VallatraWebConstants_Response_IncorrectFormat_PairLicence;
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    return AppRes.VallatraWebConstants_Response_Forbidden_PairLicence;
                }
                return response.StatusCode.ToString();
            }
            else
            {
                if (await GetInternetState())
                {
                    return AppRes.VallatraWebConnectionPopUp_InaccessServer;
                }
                return AppRes.VallatraWebConnectionPopUp_NotInternet;
            }
        }

        /// <summary>
        /// Three outcomes: true for a 200 with an enabled account (settings saved), false for a 200
        /// with a disabled account (nothing saved), and null for any other status. There is no
        /// alive probe or catch, so a timeout or an unreachable server throws to the caller.
        /// </summary>
        public async Task<bool?> ConnectToVallatraWeb(string url, LoginRequestJson loginRequestJson)
        {
            string jsonData = JsonConvert.SerializeObject(loginRequestJson);
            HttpClient client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(4);
            StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(new Uri(url + VallatraWebConstants.UrlLogin), content);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var userConnected = JsonConvert.DeserializeObject<LoginResponseJson>(await response.Content.ReadAsStringAsync());
                if (userConnected.Enabled == true)
                {
                    // Session data is saved before true is returned, so the caller can read
                    // AppSettings straight away.
                    GetLicences(userConnected, response, url);
                    return true;
                }
                return false;
            }
            return null;
        }

        private void GetLicences(LoginResponseJson userConnected, HttpResponseMessage response, string url)
        {
            var appSettings = AppSettings.Select();
            appSettings.VallatraWebUsername = userConnected.Username;
            // Taken from this login reply's Set-Cookie header; it becomes null when the reply has
            // none.
            appSettings.VallatraWebCookie = GetCookie(response.Headers);
            appSettings.VallatraWebServerValue = url;
            appSettings.DateLicenceVallatraWeb = DateTime.Now;

            // Roles must be non-null here. Matching is by substring and the internal role is
            // checked first, so a user holding both SOLVETIA_INTERNAL and SOLVETIA_ADVANCED gets
            // only the internal flag.
            if (userConnected.Roles.ToList().Exists(x => x.Contains("SOLVETIA_INTERNAL")))
            {
                appSettings.IsInternalLicense = true;
                appSettings.IsAdvancedLicense = false;
            }
            else if (userConnected.Roles.ToList().Exists(x => x.Contains("SOLVETIA_ADVANCED")))
            {
                appSettings.IsInternalLicense = false;
                appSettings.IsAdvancedLicense = true;
            }
            else
            {
                appSettings.IsAdvancedLicense = false;
                appSettings.IsInternalLicense = false;
            }
            appSettings.Update();
        }

        public bool CheckIfCookieIsValid()
        {
            try
            {
                // Needs both a stored server URL and a cookie; without them it returns false and
                // makes no request.
                if (!string.IsNullOrEmpty(AppSettings.Select().VallatraWebServerValue) && !string.IsNullOrEmpty(AppSettings.Select().VallatraWebCookie))
                {
                    // Probes the current-user route with a 3-second timeout; an error status makes
                    // GetResponse throw, which ends in false, so only a 200 counts as a live
                    // session.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(AppSettings.Select().VallatraWebServerValue + "/api/rest/users/me"));
                    request.Headers.Add("Cookie", AppSettings.Select().VallatraWebCookie);
                    request.ContentType = "application/json";
                    request.Method = "GET";
                    request.Timeout = 3000;
                    return ((HttpWebResponse)request.GetResponse()).StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the name=value part of the first Set-Cookie value, for example "SESSION=abc;
        /// Path=/; HttpOnly" gives "SESSION=abc". Any further cookies are dropped, and the result
        /// is null when the header is absent.
        /// </summary>
        public String GetCookie(HttpResponseHeaders response)
        {
            foreach (var header in response)
            {
                if (header.Key == "Set-Cookie")
                {
                    return header.Value.First().Split(';')[0];
                }
            }
            return null;
        }
    }
}
