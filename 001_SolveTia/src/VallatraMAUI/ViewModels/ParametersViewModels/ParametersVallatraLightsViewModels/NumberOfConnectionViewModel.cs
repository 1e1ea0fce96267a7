/*
 * Sends a new connection count to the connected sensor over USB and shows whether the sensor
 * accepted it. SendNumberOfConnection dims the send button, builds a wireless-settings frame for
 * whichever sensor kind is detected, waits a fixed time, and then reads the session's last stored
 * response. On success it sends a one-byte 0xF0 frame and asks the shared summary view model to
 * re-read its connection count. On failure it only shows an error message. Both paths clear the
 * message after two seconds and re-enable the button.
 */
namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.Trames;
using SolveTia.Sensors;
using SolveTia.Utils.Helpers;
using System.Threading.Tasks;
using SolveTia.Appli;

public class NumberOfConnectionViewModel : BaseViewModel
{
    /// <summary>
    /// One shared instance is kept here; the constructor is public, so a separately built instance
    /// would hold its own message and button state.
    /// </summary>
    public static NumberOfConnectionViewModel Instance { get; } = new NumberOfConnectionViewModel();

    public NumberOfConnectionViewModel()
    {
        this.EnableButtonSend();
        this.ValidationText = string.Empty;
    }

    /// <summary>
    /// Written as-is into the frame with no range check, so any ushort from 0 to 65535 is sent.
    /// </summary>
    public ushort NumberOfConnection
    {
        get => this.GetValue<ushort>();
        set => this.SetValue(value);
    }

    /// <summary>
    /// SendToSensor does not hand back the sensor's verdict, so the result is read from the session
    /// after the fixed 2000 ms delay. Whatever response is stored when the delay ends decides
    /// between success and failure.
    /// </summary>
    public async Task SendNumberOfConnection()
    {
        this.DisableButtonSend();
        await this.SendNumberOfConnectionSettingsAsync();
        await Task.Delay(2000);
        await this.HandleResponseAsync();
    }

    /// <summary>
    /// The first matching sensor kind wins. Its current Wi-Fi channel and SSID are sent again so
    /// that only the connection count changes. RLight and RSocket share the value 180, RDetect uses
    /// 176 and RUsb uses 182. If no kind matches, nothing is sent, but the response check still
    /// runs.
    /// </summary>
    private async Task SendNumberOfConnectionSettingsAsync()
    {
        if (SensorsChecker.IsRDetect())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(176, RDetectModel.Instance.ChannelWifi,this.NumberOfConnection,RDetectModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRLight())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180, RLightModel.Instance.ChannelWifi, this.NumberOfConnection, RLightModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRUsb())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(182, RUsbModel.Instance.ChannelWifi, this.NumberOfConnection, RUsbModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRSocket())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180, RSocketModel.Instance.ChannelWifi, this.NumberOfConnection, RSocketModel.Instance.SSID));
        }
    }

    private async Task HandleResponseAsync()
    {
        if (this.IsLastTrameResponseOk())
        {
            await this.HandleSuccessfulResponseAsync();
        }
        else
        {
            await this.HandleFailedResponseAsync();
        }
    }

    private bool IsLastTrameResponseOk()
    {
        // A missing sensor or a missing response counts as failure rather than throwing.
        return GlobalSession.Instance.Sensor?.LastTrameResponse?.IsOK ?? false;
    }


    private async Task HandleSuccessfulResponseAsync()
    {
        this.ValidationText = AppRes.numberofconnection_save;

        // The 0xF0 frame is sent before the summary is refreshed. The first one-second wait
        // separates that frame from the refresh, and the second keeps the saved message on screen.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF0));
        await Task.Delay(1000);

        SensorGlobalVallatraLightsViewModel.Instance.UpdateNumberOfConnection();

        await Task.Delay(1000);
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }

    private async Task HandleFailedResponseAsync()
    {
        // The failure path sends nothing more; it keeps the error visible for 2000 ms before
        // resetting.
        this.ValidationText = AppRes.numberofconnection_not_save;

        await Task.Delay(2000);
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }

    public string ValidationText
    {
        get => this.GetValue<string>();
        set => this.SetValue(value);
    }
    public bool IsEnableButtonSend
    {
        get => this.GetValue<bool>();
        set => this.SetValue(value);
    }

    public double ButtonSendOpacity
    {
        get => this.GetValue<double>();
        set => this.SetValue(value);
    }
    public void EnableButtonSend()
    {
        this.IsEnableButtonSend = true;
        this.ButtonSendOpacity = 1;
    }

    public void DisableButtonSend()
    {
        this.IsEnableButtonSend = false;
        // Opacity 0.5 dims the button while a send is in progress, and EnableButtonSend restores
        // it to 1.
        this.ButtonSendOpacity = 0.5;
    }
}
