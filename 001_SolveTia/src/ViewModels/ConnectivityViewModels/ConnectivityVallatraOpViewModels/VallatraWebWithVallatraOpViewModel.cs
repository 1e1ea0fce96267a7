/*
 * Pairs the sensor with the web platform using a licence read from a local file. GetLicence takes
 * the first stored line as the licence and writes the remaining lines back before verifying it. A
 * verified licence is sent as frame 194, between frames 222 and 210. PairWithVallatraWeb shows the
 * web URL only when the model's crypto device, licence id and URL are all non-empty. Errors reach
 * the user through AlertDialogPopupViewModel popups.
 */
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.VallatraWeb.VallatraWebOld;
using SolveTia.Sensors.VallatraOp;
using SolveTia.Sensors.Trames;
using SolveTia.Services;

namespace SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels
{
    public class VallatraWebWithVallatraOpViewModel : ViewModels.BaseViewModel
    {
        /// <summary>
        /// Example: an empty IdLicence gives not_activate even when WebUrl is set. A null model
        /// instance also gives not_activate, because each ?. comparison sees null.
        /// </summary>
        public string PairWithVallatraWeb
        {
            get
            {
                if (VallatraOpModel.Instance?.CryptoDevice == "" || VallatraOpModel.Instance?.CryptoDevice == null) return AppRes.not_activate;
                if (VallatraOpModel.Instance?.IdLicence == "" || VallatraOpModel.Instance?.IdLicence == null) return AppRes.not_activate;
                if (VallatraOpModel.Instance?.WebUrl == "" || VallatraOpModel.Instance?.WebUrl == null) return AppRes.not_activate;
                return VallatraOpModel.Instance?.WebUrl;
            }
        }

        public void UpdateAll()
        {
            OnPropertyChanged(nameof(PairWithVallatraWeb));
        }

        /// <summary>
        /// Nothing is sent when GetLicence returns null; it has already shown its error popup.
        /// </summary>
        public async Task AppairVallatraOpToVallatraWeb()
        {
            VallatraOpLicence vallatraOpLicence = await GetLicence();
            if (vallatraOpLicence != null)
            {
                await SendLicenceToVallatraOp(vallatraOpLicence);
            }
        }

        public async Task SendLicenceToVallatraOp(VallatraOpLicence vallatraOpLicence)
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(222));
            await Task.Delay(500);
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeVallatraOpLicence(194, vallatraOpLicence));
            await Task.Delay(2000);

            // On failure ResultOfAppairToVallatraWeb opens the error popup itself, so no else
            // branch is needed here.
            if (ResultOfAppairToVallatraWeb().Result == true)
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.activate_licence_riumweb, AppRes.appair_platform_ok);
                await Task.Delay(2000);
                OnPropertyChanged(nameof(PairWithVallatraWeb));
                OnPropertyChanged(nameof(PairWithVallatraWeb));
            }
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210));
        }

        public async Task<bool> ResultOfAppairToVallatraWeb()
        {
            if (GlobalSession.Instance.Sensor.LastTrameResponse != null && GlobalSession.Instance.Sensor.LastTrameResponse.IsOK == true)
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(240));
                return await Task.FromResult(true);
            }
            else
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.error_appair_platform);
                return await Task.FromResult(false); 
            }
        }

        private async Task<VallatraOpLicence> GetLicence()
        {
            VallatraOpLicence vallatraOpLicence;
            bool isKeyCorrect = false;

            // ConfigureAwait(true) resumes on the captured context, where the popups below are
            // opened.
            var strings = await FileManagerService.GetFileData().ConfigureAwait(true);
            // Goes on only when no line contains both "false" and "true"; otherwise the
            // not-a-licence popup is shown.
            if (strings.All(l => !l.Contains("false") || !l.Contains("true")))
            {
                //Picking key value from the QR file and deleting it from his own file
                int cpt = 0;
                try
                {
                    // The first line is consumed: the file is rewritten without it before
                    // verification, so a line that fails is still removed. An empty file gives
                    // length -1, which throws and is caught below.
                    string[] newStrings = new string[strings.Length - 1];
                    for (int i = 0; i < newStrings.Length; i++)
                    {
                        newStrings[i] = strings[i + 1];
                    }

                    vallatraOpLicence = new VallatraOpLicence(strings[cpt]);
                    FileManagerService.SaveFile(newStrings);
                    isKeyCorrect = await vallatraOpLicence.VerifyLicence();
                    cpt++;

                    if (!isKeyCorrect)
                    {
                        AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.qr_corrompus);
                        return null;
                    }

                    return vallatraOpLicence;
                }
                catch (Exception)
                {
                    // Any exception, such as an empty file or a licence that cannot be built,
                    // gives the same corrupted-QR popup as a failed verification.
                    AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.qr_corrompus);
                    return null;
                }
            }
            else
            {
                AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.error_appair, AppRes.not_licence_sensor_licence_solvetia);
                return null;
            }
        }

        #region --Singleton--
        public static VallatraWebWithVallatraOpViewModel Instance { get; } = new();
        #endregion
    }
}
