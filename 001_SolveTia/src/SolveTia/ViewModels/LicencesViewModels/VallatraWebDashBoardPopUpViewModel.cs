/*
 * Backs the popup for the web service login and dashboard, where two blocks swap visibility: the
 * connected block whenever the stored settings carry an internal or advanced licence flag, the
 * login block otherwise. The login path picks a server and validates the identifier and password.
 * It then checks that the server, and failing that the internet, is reachable, and maps the
 * service's answer to an error message or to the connected view. The connected view shows
 * username, server, licence type and remaining days, while the licence check and the disconnect
 * path clear those flags and persist them with Update. Settings are re-read through
 * Appli.AppSettings.Select() on each access.
 */
using SolveTia.VallatraWeb;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ProfilViewModels;

namespace SolveTia.ViewModels.LicencesViewModels
{
    public class VallatraWebDashBoardPopUpViewModel : BaseViewModel
    {
        /// <summary>
        /// Single shared instance behind a private constructor; the constructor runs once, on first
        /// access, and picks the initial block from the licence flags.
        /// </summary>
        public static VallatraWebDashBoardPopUpViewModel Instance { get; } = new VallatraWebDashBoardPopUpViewModel();
        private VallatraWebDashBoardPopUpViewModel()
        {
            // Being connected is inferred only from the licence flags in settings; no server call
            // is made here.
            if (Appli.AppSettings.Select().IsAdvancedLicense || Appli.AppSettings.Select().IsInternalLicense)
            {
                IsVisibleConnectedBlock = true;
                IsVisibleNotConnectedBlock = false;
                SetConnectedToVallatraWeb();
                return;
            }
            IsVisibleConnectedBlock = false;
            IsVisibleNotConnectedBlock = true;
        }

        /// <summary>
        /// Same decision as the constructor, run again so a reopened popup reflects the current
        /// settings.
        /// </summary>
        public void ShowAuthenticationPopup()
        {
            if (Appli.AppSettings.Select().IsAdvancedLicense || Appli.AppSettings.Select().IsInternalLicense)
            {
                IsVisibleConnectedBlock = true;
                IsVisibleNotConnectedBlock = false;
                SetConnectedToVallatraWeb();
                return;
            }
            IsVisibleConnectedBlock = false;
            IsVisibleNotConnectedBlock = true;
        }

        public bool IsVisibleNotConnectedBlock { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Rebuilt on each read in a fixed order, so an index from the server picker maps straight
        /// onto it.
        /// </summary>
        public List<string> ListOfServers => [VallatraWebConstants.Rel, VallatraWebConstants.App, VallatraWebConstants.RaysUp, VallatraWebConstants.CtrlQual, VallatraWebConstants.Rie, VallatraWebConstants.Personalized];

        public string ServerValue { get => GetValue<string>(); set => SetValue(value); }

        public string PersonalizedServerValue { get => GetValue<string>(); set => SetValue(value); }

        public bool IsVisibleServerEntry { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// OpacityButtonConnect is computed, so the setter raises its change by name.
        /// </summary>
        public bool IsEnableButtonConnect { get => GetValue<bool>(); set { SetValue(value); OnPropertyChanged("OpacityButtonConnect"); } }

        public double OpacityButtonConnect => (!IsEnableButtonConnect) ? 0.5 : 1;

        /// <summary>
        /// IndexOf returns the first entry equal to Personalized, index 5 when the six values
        /// differ. Choosing it shows the free-text entry and enables Connect only if a custom
        /// server was typed; with an empty one, ServerValue keeps its previous value. Any other
        /// index copies that entry into ServerValue, and an index outside 0 to 5, such as -1, makes
        /// the list indexer throw.
        /// </summary>
        public void ActivateConnectionButton(int selectedindex)
        {
            if (selectedindex == ListOfServers.IndexOf(VallatraWebConstants.Personalized))
            {
                IsVisibleServerEntry = true;
                if (!string.IsNullOrEmpty(PersonalizedServerValue))
                {
                    IsEnableButtonConnect = true;
                    ServerValue = PersonalizedServerValue;
                }
                else
                {
                    IsEnableButtonConnect = false;
                }
            }
            else
            {
                ServerValue = ListOfServers[selectedindex];
                IsVisibleServerEntry = false;
                IsEnableButtonConnect = true;
            }
        }

        #region identifiant
        public string IdValue { get => GetValue<string>(); set => SetValue(value); }

        public bool IdHasError { get => GetValue<bool>(); set => SetValue(value); }

        public bool VerifyIdentifiant()
        {
            // Null, empty and whitespace-only identifiers are all rejected, and the error flag is
            // set for the view.
            if (string.IsNullOrEmpty(IdValue) || string.IsNullOrWhiteSpace(IdValue))
            {
                IdHasError = true;
                return false;
            }
            else
            {
                IdHasError = false;
                return true;
            }
        }
        #endregion

        #region password
        public bool PasswordHasError { get => GetValue<bool>(); set => SetValue(value); }

        public string PasswordValue { get => GetValue<string>(); set => SetValue(value); }

        public bool VerifyPassword()
        {
            if (string.IsNullOrEmpty(PasswordValue) || string.IsNullOrWhiteSpace(PasswordValue))
            {
                PasswordHasError = true;
                return false;
            }
            else
            {
                PasswordHasError = false;
                return true;
            }
        }
        #endregion

        #region connectionToVallatraWeb
        public async Task ConnectToVallatraWeb()
        {
            
            // The && short-circuits, so when the identifier fails the password is not checked and
            // PasswordHasError keeps its old value.
            if (VerifyIdentifiant() && VerifyPassword())
            {
                bool? result;
                // Server reachability is checked first. Only when it fails is the internet state
                // asked, to tell an unreachable server from no connection at all.
                if (await VallatraWebService.Instance.GetServerState(ServerValue))
                {
                    string serveurValue = ServerValue;
                    VallatraWeb.VallatraWebRequests.LoginRequestJson requestLogin = new(IdValue, PasswordValue);
                    // The answer has three states: true connects, false shows the user-enabled
                    // message, and null shows the incorrect-password message.
                    result = await VallatraWebService.Instance.ConnectToVallatraWeb(serveurValue, requestLogin);
                    if (result != null)
                    {
                        if ((bool)result)
                        {
                            // Clears only the error flags; the typed identifier and password stay,
                            // and CleanEntries is what clears those.
                            ResetValues();
                            SetConnectedToVallatraWeb();
                        }
                        else
                        {
                            ErrorMessageVisible = true;
                            ErrorMessage = Resources.Strings.AppRes.VallatraWebConnectionPopUp_UserEnabled;
                        }
                    }
                    else
                    {
                        ErrorMessageVisible = true;
                        ErrorMessage = Resources.Strings.AppRes.VallatraWebConnectionPopUp_IncorrectPwd;
                    }
                }
                else if (await VallatraWebService.Instance.GetInternetState())
                {
                    ErrorMessageVisible = true;
                    ErrorMessage = Resources.Strings.AppRes.VallatraWebConnectionPopUp_InaccessServer;
                }
                else
                {
                    ErrorMessageVisible = true;
                    ErrorMessage = Resources.Strings.AppRes.VallatraWebConnectionPopUp_NotInternet;
                }
            }
        }

        public string ErrorMessage { get => GetValue<string>(); set => SetValue(value); }

        public bool ErrorMessageVisible { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// The reset page is ServerValue plus "/reset-password". Any exception while building the
        /// Uri or opening the browser is swallowed, so nothing happens.
        /// </summary>
        public async Task ForgetPassword()
        {
             string url = ServerValue + "/reset-password";
            try
            {
                await Browser.OpenAsync(new Uri(url), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                
            }
            
        }

        public void ResetValues()
        {
            IdHasError = false;
            PasswordHasError= false;
            ErrorMessageVisible= false;
        }
        #endregion

        //display on popup when connected
        public bool IsVisibleConnectedBlock { get => GetValue<bool>(); set => SetValue(value); }

        public string TextConnected { get => GetValue<string>(); set => SetValue(value); }

        public string TextLicence { get => GetValue<string>(); set => SetValue(value); }
        public bool IsVisibleExpiration { get => GetValue<bool>(); set => SetValue(value); }
        public string TextDurationLicence { get => GetValue<string>(); set => SetValue(value); }

        public bool IsVisibleAdvertissementSessionExpired { get => GetValue<bool>(); set => SetValue(value); }

        public string TextConsigneLicence { get => GetValue<string>(); set => SetValue(value); }



        /// <summary>
        /// Shows the connected block and builds its texts from settings. The internal flag is
        /// tested before the advanced one, so with both set the internal duration and wording are
        /// used.
        /// </summary>
        public void SetConnectedToVallatraWeb()
        {
            IsVisibleConnectedBlock = true;
            IsVisibleNotConnectedBlock = false;

            TextConnected = Resources.Strings.AppRes.VallatraWebWithVallatraBoxView_Connected + Appli.AppSettings.Select().VallatraWebUsername + Resources.Strings.AppRes.VallatraWebWithVallatraBoxView_A + Appli.AppSettings.Select().VallatraWebServerValue;


            IsVisibleAdvertissementSessionExpired = false;
            if (Appli.AppSettings.Select().IsInternalLicense)
            {
                TextLicence = (Resources.Strings.AppRes.licence_internal);
                // A null day count becomes 0 through Convert.ToInt32, while null < 2 is false, so
                // it shows "0" with AppRes.days. Counts 0 and 1 take the singular AppRes.day, e.g.
                // 1 gives "1 " plus AppRes.day.
                int? daysLeft = DateComputer.CalculDaysRestantsBetweentoNumberOfDays(VallatraWebConstants.LicenceInternalDuration, Appli.AppSettings.Select().DateLicenceVallatraWeb);
                int DayDiff = Convert.ToInt32(daysLeft);
                TextDurationLicence = DayDiff + " " + (daysLeft < 2 ? Resources.Strings.AppRes.day : Resources.Strings.AppRes.days);
                TextConsigneLicence = Resources.Strings.AppRes.VallatraWebDashBoardPopUp_LicenceInternalConsigne;
                IsVisibleExpiration = true;
                // The session warning appears when the service reports the cookie as not valid, in
                // all three licence branches.
                IsVisibleAdvertissementSessionExpired = !VallatraWebService.Instance.CheckIfCookieIsValid();
            }
            else if (Appli.AppSettings.Select().IsAdvancedLicense)
            {
                TextLicence = (Resources.Strings.AppRes.licence_advanced);
                int? daysLeft = DateComputer.CalculDaysRestantsBetweentoNumberOfDays(VallatraWebConstants.LicenceAdvancedDuration, Appli.AppSettings.Select().DateLicenceVallatraWeb);
                int DayDiff = Convert.ToInt32(daysLeft);
                TextDurationLicence = DayDiff + " " + (daysLeft < 2 ? Resources.Strings.AppRes.day : Resources.Strings.AppRes.days);
                TextConsigneLicence = Resources.Strings.AppRes.VallatraWebDashBoardPopUp_LicenceAdvancedConsigne;
                IsVisibleExpiration = true;
                IsVisibleAdvertissementSessionExpired = !VallatraWebService.Instance.CheckIfCookieIsValid();
            }
            else
            {
                // Standard licence: no expiry line is shown.
                TextLicence = (Resources.Strings.AppRes.licence_standard);
                IsVisibleExpiration = false;
                TextConsigneLicence = Resources.Strings.AppRes.VallatraWebDashBoardPopUp_LicenceStandardConsigne;
                IsVisibleAdvertissementSessionExpired = !VallatraWebService.Instance.CheckIfCookieIsValid();
            }
            // Asks the company view model to recompute its information text visibility once the
            // licence texts are set.
            CompanyViewModel.Instance.UpdateInformationTextVisibility();
        }

        /// <summary>
        /// For an internal or advanced licence with a stored date, a day count of 0 or less clears
        /// both licence flags. A positive count only refreshes TextDurationLicence, singular for
        /// exactly 1. Update runs in every case, even when nothing changed.
        /// </summary>
        public void VerifyLicenceValidity()
        {
            var setting = Appli.AppSettings.Select();
            if (setting.IsInternalLicense && setting.DateLicenceVallatraWeb != null)
            {
                int? Jour = DateComputer.CalculDaysRestantsBetweentoNumberOfDays(VallatraWebConstants.LicenceInternalDuration, Appli.AppSettings.Select().DateLicenceVallatraWeb);
                // A null count fails both <= 0 and == 1, so it leaves the flags set and writes an
                // empty number followed by a space and the plural word.
                if (Jour <= 0)
                {
                    setting.IsInternalLicense = false;
                    setting.IsAdvancedLicense = false;
                }
                else
                {
                    TextDurationLicence = Jour + " " + (Jour == 1 ? Resources.Strings.AppRes.day : Resources.Strings.AppRes.days);
                }
            }
            else if (setting.IsAdvancedLicense && setting.DateLicenceVallatraWeb != null)
            {
                int? Jour = DateComputer.CalculDaysRestantsBetweentoNumberOfDays(VallatraWebConstants.LicenceAdvancedDuration, Appli.AppSettings.Select().DateLicenceVallatraWeb);
                if (Jour <= 0)
                {
                    setting.IsInternalLicense = false;
                    setting.IsAdvancedLicense = false;
                }
                else
                {
                    TextDurationLicence = Jour + " " + (Jour == 1 ? Resources.Strings.AppRes.day : Resources.Strings.AppRes.days);
                }
            }
            setting.Update();
        }

        /// <summary>
        /// Switches to the login block and asks the service to disconnect only when a server is
        /// stored. It then clears and persists the licence flags and returns to the parameters page
        /// when any sensor kind is detected.
        /// </summary>
        public void DisconnectVallatraWeb()
        {
            IsVisibleConnectedBlock = false;
            IsVisibleNotConnectedBlock = true;
            if (!string.IsNullOrEmpty(Appli.AppSettings.Select().VallatraWebServerValue))
            {
                VallatraWebService.Instance.DisconnectToVallatraWeb(Appli.AppSettings.Select().VallatraWebServerValue);
            }
            SetLicencesStates();
            if (SensorsChecker.IsOldSensors() || SensorsChecker.IsNewSensors() || SensorsChecker.IsVallatraLights())
            {
                MainPage.GetInstance().GoParameterPage(null, null);
            }
            CompanyViewModel.Instance.UpdateInformationTextVisibility();
        }

        /// <summary>
        /// Both flags are cleared together so the constructor and ShowAuthenticationPopup see the
        /// user as not connected.
        /// </summary>
        private static void SetLicencesStates()
        {
            var setting = Appli.AppSettings.Select();
            setting.IsAdvancedLicense = false;
            setting.IsInternalLicense = false;
            setting.Update();
        }

        /// <summary>
        /// Unlike ResetValues, this also empties the typed identifier, password and error text.
        /// </summary>
        public void CleanEntries()
        {
            IdValue = "";
            PasswordValue = "";
            ErrorMessage = "";
            ErrorMessageVisible = false;

            IdHasError = false;
            PasswordHasError = false;
        }
    }

    
}
