/*
 * Holds one shared view model whose only method has an empty body, so calling it changes nothing.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels
{
    public class UpdateRadNextGenViewModel : BaseViewModel
    {
        public static UpdateRadNextGenViewModel Instance = new UpdateRadNextGenViewModel();

        public void UpdateUpdateSensorButtonVisibility()
        {
        }
    }
}
