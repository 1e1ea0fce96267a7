/*
 * Refreshes the Vallatra CRN information view model and the reset button visibility, but only when
 * SensorsChecker reports a Vallatra CRN sensor.
 */
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

public class ParameterVallatraCrnMainViewModel : BaseViewModel
{
    public static readonly ParameterVallatraCrnMainViewModel Instance = new ParameterVallatraCrnMainViewModel();

    public void UpdateAll()
    {
        if (SensorsChecker.IsVallatraCrn() == true)
        {
            SensorGlobalVallatraCrnViewModel.Instance.UpdateAll();
            ActionsVallatraCrnViewModel.Instance.UpdateResetButtonVisibility();
        }
    }
}
