/*
 * Refreshes the VallatraOp parameters page by calling UpdateAll on its global-info view model and
 * then on its alert-threshold view model.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels
{
    public class ParametersVallatraOpMainViewModel : BaseViewModel
    {
        public static readonly ParametersVallatraOpMainViewModel Instance = new();
        public void UpdateAll()
        {
            SensorGlobalVallatraOpViewModel.Instance.UpdateAll();
            AlertThresholdVallatraOpViewModel.Instance.UpdateAll();
        }
    }
}
