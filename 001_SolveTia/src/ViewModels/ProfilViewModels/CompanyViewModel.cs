/*
 * Copies the company details from AppSettings into bound properties and writes them back. The
 * constructor loads the values. SaveCompanyInformations copies each property into the settings,
 * saves them with Update, refreshes the information text, shows a saved message for 3 seconds and
 * then reloads everything from the settings.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using System.Threading.Tasks;

namespace SolveTia.ViewModels.ProfilViewModels
{
    public class CompanyViewModel : BaseViewModel
    {
        public static readonly CompanyViewModel Instance = new();

        #region Constructor
        /// <summary>
        /// Constructeur par défaut : charge les informations de la société depuis AppSettings
        /// </summary>
        public CompanyViewModel()
        {
            SetCompanyInformations();
        }
        #endregion

        #region Binded Properties
        public string CompanyName
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string CompanyAddress
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string CompanyMail
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string CompanyPhone
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string CompanyLogoPath
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string CompanyFooterPath
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string SignaturePath
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string MessageLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Texte d'information visible tant que le rapport de conformité exige les informations de la société
        /// (licence non interne et nom de société vide)
        /// </summary>
        public bool IsVisibleInformationText
        {
            // Reads the settings on every get, so the view only sees a change after
            // UpdateInformationTextVisibility raises the notification.
            get
            {
                var appSettings = AppSettings.Select();
                return !appSettings.IsInternalLicense && string.IsNullOrEmpty(appSettings.CompanyName);
            }
        }
        #endregion

        #region Methods
        public void UpdateInformationTextVisibility()
        {
            OnPropertyChanged(nameof(IsVisibleInformationText));
        }

        public void SetCompanyInformations()
        {
            var appSettings = AppSettings.Select();
            CompanyName = appSettings.CompanyName;
            CompanyAddress = appSettings.CompanyAddress;
            CompanyMail = appSettings.CompanyMail;
            CompanyPhone = appSettings.CompanyPhone;
            CompanyLogoPath = appSettings.CompanyLogoPath;
            CompanyFooterPath = appSettings.CompanyFooterPath;
            SignaturePath = appSettings.SignaturePath;
        }

        /// <summary>
        /// async void, so callers cannot await it. The final reload overwrites any edits typed
        /// during the 3-second message with the values just saved.
        /// </summary>
        public async void SaveCompanyInformations()
        {
            var appSettings = AppSettings.Select();
            appSettings.CompanyName = CompanyName;
            appSettings.CompanyAddress = CompanyAddress;
            appSettings.CompanyMail = CompanyMail;
            appSettings.CompanyPhone = CompanyPhone;
            appSettings.CompanyLogoPath = CompanyLogoPath;
            appSettings.CompanyFooterPath = CompanyFooterPath;
            appSettings.SignaturePath = SignaturePath;
            appSettings.Update();
            // Runs after Update so the visibility is computed from the company name that was just
            // saved.
            UpdateInformationTextVisibility();
            MessageLabel = AppRes.datas_save;
            await Task.Delay(3000);
            MessageLabel = "";
            SetCompanyInformations();
        }
        #endregion
    }
}
