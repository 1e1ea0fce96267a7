/*
 * Refreshes the VallatraStick parameters page by calling UpdateAll on SensorGlobalSticksViewModel.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels
{
    public class ParametersVallatraStickMainViewModel
    {
        public static readonly ParametersVallatraStickMainViewModel Instance = new ();
        public void UpdateAll()
        {
            SensorGlobalSticksViewModel.Instance.UpdateAll();
        }
    }
}
