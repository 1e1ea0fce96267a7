/*
 * Refreshes every Vallatra Box parameter view model at once, but only when SensorsChecker reports
 * that the connected sensor is a Vallatra Box.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;

public class ParameterVallatraBoxMainViewModel : BaseViewModel
{
    public static readonly ParameterVallatraBoxMainViewModel Instance = new ParameterVallatraBoxMainViewModel();

    public void UpdateAll()
    {
        if (SensorsChecker.IsVallatraBox() == true)
        {
            SensorGlobalVallatraBoxViewModel.Instance.UpdateAll();
            // Entries are initialised before this view model's own refresh runs.
            ThresholdVallatraBoxViewModel.Instance.InitEntries();
            ThresholdVallatraBoxViewModel.Instance.UpdateAll();
            ActionsVallatraBoxViewModel.Instance.UpdateResetButtonVisibility();
        }
    }
}
