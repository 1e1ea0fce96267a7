/*
 * Edits the operator name kept in the app settings. The constructor loads the name from
 * AppSettings.Select(). SaveOperatorName writes the edited value back, shows a confirmation for 3
 * s, then reloads the name from the settings.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using System.Threading.Tasks;

namespace SolveTia.ViewModels.ProfilViewModels
{
    public class UserViewModel : BaseViewModel
    {
        public static readonly UserViewModel Instance = new();

        #region Private
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public UserViewModel()
        {
            SetOperatorName();
        }
        #endregion

        #region Commands
        #endregion

        #region Binded Properties
        public string OperatorName
        { 
            get => GetValue<string>();
            set => SetValue(value);
        }

        public void SetOperatorName()
        {
            OperatorName = AppSettings.Select().OperatorName;
        }

        /// <summary>
        /// Fetches the settings record, sets the name and calls Update to store it before the
        /// message is shown. The final reload replaces the field with the value read back from the
        /// settings.
        /// </summary>
        public async void SaveOperatorName() 
        {
            var appSetting = AppSettings.Select();
            appSetting.OperatorName = OperatorName;
            appSetting.Update();
            MessageLabel = AppRes.operator_name_save;
            await Task.Delay(3000);
            MessageLabel = "";
            SetOperatorName();
        }

        public string MessageLabel
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        #endregion

        #region Methods
        #endregion
    }
}
