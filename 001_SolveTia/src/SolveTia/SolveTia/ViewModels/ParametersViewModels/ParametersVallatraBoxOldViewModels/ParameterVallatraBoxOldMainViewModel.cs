/*
 * Passes a full refresh of the old box parameter screens on to the shared
 * SensorGlobalVallatraBoxOldViewModel instance, which also loads the stored Wi-Fi list when it is
 * empty.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels
{
    public class ParameterVallatraBoxOldMainViewModel
    {
        #region Property

        // Singleton de la classe
        public static readonly ParameterVallatraBoxOldMainViewModel Instance = new ParameterVallatraBoxOldMainViewModel();

        #endregion

        #region methods

        public void UpdateAll()
        {
            SensorGlobalVallatraBoxOldViewModel.Instance.UpdateAll();
        }

        #endregion
    }
}
