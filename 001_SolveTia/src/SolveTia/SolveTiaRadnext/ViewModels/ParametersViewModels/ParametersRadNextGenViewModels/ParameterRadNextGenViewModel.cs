/*
 * Refreshes the RadNextGen parameter screens through SensorGlobalRadNextGenViewModel, and does
 * nothing unless SensorsChecker reports a RadNextGen sensor.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels
{
    public class ParameterRadNextGenViewModel : BaseViewModel
    {
        #region Property
        public static ParameterRadNextGenViewModel Instance { get; } = new ParameterRadNextGenViewModel();
        #endregion

        public void UpdateAll()
        {
            if (SensorsChecker.IsRadNextGen())
            {
                SensorGlobalRadNextGenViewModel.Instance.UpdateAll();
            }
        }
    }
}
