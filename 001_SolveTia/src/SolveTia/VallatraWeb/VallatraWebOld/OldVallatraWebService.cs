/*
 * Posts JSON to VallatraWeb for both legacy licence types and checks the /alive route before each
 * send. A single static semaphore serialises every SendData call from either overload, so only one
 * request is in flight at a time. A slow server (a 4 s alive check plus a 5 s post) therefore
 * delays later callers. The VallatraOpLicence path posts the JSON as given and reports failures
 * through an alert popup. The OldLicence path hands off to Send_v3, which encrypts all but the
 * connection routes and reports failure only by returning false.
 */
using Org.BouncyCastle.Utilities.Encoders;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Security;
using SolveTia.Utils.Converters.TypesConverters;
using SolveTia.ViewModels.ParametersViewModels;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SolveTia.VallatraWeb.VallatraWebOld
{
    internal class OldVallatraWebService
    {
        /// <summary>
        /// _Instance is already created by its initializer, so the null check matters only if the
        /// field is later cleared; the check takes no lock.
        /// </summary>
        public static OldVallatraWebService Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new OldVallatraWebService();
                return _Instance;
            }
        }

        /// <summary>
        /// One slot shared by both SendData overloads; released in finally so an exception never
        /// leaves it held.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        private static OldVallatraWebService _Instance = new OldVallatraWebService();

        /// <summary>
        /// Returns true only for 200 or 201; a 404, for example, opens a popup whose text is
        /// "NotFound" followed by the response body.
        /// </summary>
        public async Task<bool> SendData(VallatraOpLicence vallatraOpLicence, string obj, string json)
        {
            await semaphore.WaitAsync();
            try
            {
                // This GetServerState overload has no catch, so a timeout or an unreachable host
                // lands in the catch below and shows the communication-failure popup rather than
                // the not-responding one.
                if (await GetServerState(vallatraOpLicence))
                {
                    StringContent content = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpClient client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(5);
                    Uri uri = new Uri(vallatraOpLicence.ApiVallatraWeb + obj);
                    HttpResponseMessage response = await client.PostAsync(uri, content);
                    if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                    {
                        return await Task.FromResult<bool>(true);
                    }
                    else
                    {
                        AlertDialogPopupViewModel.Instance.OpenPopup("Erreur VallatraWeb", response.StatusCode.ToString() + await response.Content.ReadAsStringAsync());
                        return await Task.FromResult<bool>(false);
                    }
                }
                else
                {
                    AlertDialogPopupViewModel.Instance.OpenPopup("Erreur VallatraWeb", "VallatraWeb ne répond pas");
                    return await Task.FromResult<bool>(false);
                }
            }
            catch (Exception)
            {
                AlertDialogPopupViewModel.Instance.OpenPopup("Erreur VallatraWeb", "Echec de tentative de communication avec la plateforme");
                return await Task.FromResult<bool>(false);
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Returns true for 200 or 201 and false for any other status; exceptions reach the caller.
        /// </summary>
        public async Task<bool> GetServerState(VallatraOpLicence vallatraOpLicence)
        {
            HttpClient client = new HttpClient();
            Uri uri = new Uri(vallatraOpLicence.ApiVallatraWeb + "/alive");
            client.Timeout = TimeSpan.FromSeconds(4);
            HttpResponseMessage response = await client.GetAsync(uri);
            if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
            {
                return await Task.FromResult<bool>(true);
            }
            return await Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Returns false without any popup when the server is down, when the post throws, or when
        /// the status is neither 200 nor 201.
        /// </summary>
        public async Task<bool> SendData(OldLicence qr, string obj, string json)
        {
            await semaphore.WaitAsync();
            try
            {
                if (!await GetServerState(qr))
                {
                    return await Task.FromResult<bool>(false);
                }
                return await Send_v3(qr, obj, json);
            }
            catch (Exception)
            {
                return await Task.FromResult<bool>(false);
            }
            finally
            {
                semaphore.Release();
            }
        }

        /// <summary>
        /// Unlike the VallatraOpLicence overload, this one turns any exception, including the
        /// 4-second timeout, into false.
        /// </summary>
        public async Task<bool> GetServerState(OldLicence qr)
        {
            HttpClient client = new HttpClient();
            Uri uri = new Uri(qr.ApiVallatraWeb + "/alive");
            try
            {
                client.Timeout = TimeSpan.FromSeconds(4);
                HttpResponseMessage response = await client.GetAsync(uri);
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static async Task<bool> Send_v3(OldLicence qr, string obj, string json)
        {
            try
            {
                // Les messages de connexion partent en clair, les autres sont chiffrés
                string body = obj.Equals("/qr_v3") || obj.Equals("/qr") ? json : qr.PrepareMsg(json);
                StringContent content = new StringContent(body, Encoding.UTF8, "application/json");
                HttpClient client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(5);
                Uri uri = new Uri(qr.ApiVallatraWeb + obj);
                HttpResponseMessage response = await client.PostAsync(uri, content);
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Only an exception records the server-state error on this view model; a
                // non-success status just returns false.
                await SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.SensorGlobalVallatraBoxOldViewModel.Instance.SetErrorPairMessageServerState();
                return false;
            }
        }
    }
}
