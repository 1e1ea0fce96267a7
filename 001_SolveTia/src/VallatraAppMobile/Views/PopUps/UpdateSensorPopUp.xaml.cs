/*
 * Shows a popup that runs a sensor update through the IMajSensor dependency service, bound to the
 * shared PopupMajSensorViewModel. Callers open it with OpenPopUpForMaj, which resets the view
 * model first; the update handler then closes the popup and disconnects whether or not the update
 * succeeded.
 */
using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Stick;
using SolveTia.ViewModels.PopupViewModels;
using Syncfusion.Maui.ProgressBar;

namespace SolveTia.Views.PopUps;

public partial class UpdateSensorPopUp : ContentView
{
    private static UpdateSensorPopUp _Instance;
    public static UpdateSensorPopUp Instance
    {
        get
        {
            // Built on first access and built again after a successful update sets the field back
            // to null.
            if (_Instance == null)
            {
                _Instance = new UpdateSensorPopUp();
            }
            return _Instance;
        }
    }
    public UpdateSensorPopUp()
    {
        BindingContext = PopupMajSensorViewModel.Instance;
        InitializeComponent();
    }
    public void OpenPopUpForMaj()
    {
        PopupMajSensorViewModel.Instance.InitializePopUp();
        popupLayout.Show();
    }
    private async void UpdateSensor(object sender, EventArgs e)
    {
        if (await DependencyService.Get<IMajSensor>().Maj()) 
        {
            PopupMajSensorViewModel.Instance.EndUpdate();
            // Keeps the finished state on screen for four seconds before the popup closes.
            await Task.Delay(4000);
            popupLayout.Dismiss();
            await Disconnection.Disconnect();
            
            _Instance = null;
        }
        else
        {
            popupLayout.Dismiss();
            await Disconnection.Disconnect();
        }
    }
}
