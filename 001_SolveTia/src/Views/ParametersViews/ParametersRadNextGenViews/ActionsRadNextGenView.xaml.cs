/*
 * Code-behind for a view whose handlers pass reboot and reset requests to a shared view model
 * instance; a reboot also sends a serialized frame to the sensor over USB.
 */
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels;
using SolveTia.Sensors.Trames;

namespace SolveTia.Views.ParametersViews.ParametersRadNextGenViews;

public partial class ActionsRadNextGenView
{
    public ActionsRadNextGenView()
    {
        InitializeComponent();
        BindingContext = ActionsRadNextGenViewModel.Instance;
    }
    private async void Reboot_Product(object sender, EventArgs e)
    {
        await ActionsRadNextGenViewModel.Instance.RebootProduct();
        // This runs only after the view model's reboot task completes. The frame is built from
        // code 210, with both other arguments null.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(210, null, null));
    }
    
    private async void Reset_Product(object sender, EventArgs e)
    {
        await ActionsRadNextGenViewModel.Instance.ResetProduct();
    }
}
