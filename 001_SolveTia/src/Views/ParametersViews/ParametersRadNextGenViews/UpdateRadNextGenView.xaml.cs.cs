/*
 * Binds the shared RadNextGen update view model and sends the sensor a fixed run of frames over
 * USB when the hour button is pressed.
 */
using Microsoft.Maui.Graphics.Converters;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Trames;
using SolveTia.Utils;

namespace SolveTia.Views.ParametersViews.ParametersRadNextGenViews;
public partial class UpdateRadNextGenView : ContentView
{
    public UpdateRadNextGenView()
    {

        this.InitializeComponent();
        BindingContext = ViewModels.ParametersViewModels.ParametersRadNextGenViewModels.UpdateRadNextGenViewModel.Instance;
    }
    private void UpdateButtonClicked(object sender, EventArgs e)
    {
    }
    private async void SendHourButtonClicked(object sender, EventArgs e)
    {
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xDE, null, null));

        // The current UTC time as Unix seconds, cast to int, is packed into the 0xC2 frame.
        byte[] buffer = TramesService.Instance.SerializeConformityDate(0xC2, (int)new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds());
        await GlobalSession.Instance.UsbService.SendToSensor(buffer);

        // The one-second waits space out the frames; the sends before them are awaited.
        await Task.Delay(1000);
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF0, null, null));
        await Task.Delay(1000);

        // The parameter view model is refreshed before the final 0xD2 frame is sent.
        ViewModels.ParametersViewModels.ParametersRadNextGenViewModels.ParameterRadNextGenViewModel.Instance.UpdateAll();
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xD2, null, null));
    }
}
