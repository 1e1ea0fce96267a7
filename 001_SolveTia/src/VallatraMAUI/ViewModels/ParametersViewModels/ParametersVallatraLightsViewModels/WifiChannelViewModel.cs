/*
 * Lets the user pick a Wi-Fi channel from 1 to 11 and sends it to the connected sensor.
 * ParametersVallatraLightsMainViewModel.UpdateAll preselects the picker with the sensor model's
 * current channel. Sending reuses that model's connection count and SSID, so only the channel
 * changes. After a fixed 2000 ms wait, the last stored response decides the outcome. On success
 * 0xF0 is sent and the summary view model's channel display is refreshed; on failure an error
 * shows for two seconds.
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
using System.Collections.Generic;
using System.Threading.Tasks;

public class WifiChannelViewModel : BaseViewModel
{
    public static WifiChannelViewModel Instance { get; } = new WifiChannelViewModel();

    public WifiChannelViewModel()
    {
        this.EnableButtonSend();
        this.ValidationText = string.Empty;
    }

    /// <summary>
    /// A new list is created on every read, with 11 entries from 1 to 11.
    /// </summary>
    public List<ushort> ListOfChannelWifi { get => new List<ushort>() { 1, 2, 3, 4, 5, 6, 7, 8, 9,10, 11 }; }
    public ushort ChannelWifiSelected
    {
        get => this.GetValue<ushort>();
        set => this.SetValue(value);
    }
    /// <summary>
    /// The verdict is read from the session after the fixed delay, not from SendToSensor itself.
    /// </summary>
    public async Task SendWifiChannel()
    {
        this.DisableButtonSend();
        await this.SendWifiChannelSettingsAsync();
        await Task.Delay(2000);
        await this.HandleResponseAsync();
    }

    /// <summary>
    /// The first matching kind wins: RDetect uses 176, RLight and RSocket share 180, and RUsb uses
    /// 182. The matching model instance must exist, because it is dereferenced for its connection
    /// count and SSID. If no kind matches, nothing is sent, but the response is still checked.
    /// </summary>
    private async Task SendWifiChannelSettingsAsync()
    {
        if (SensorsChecker.IsRDetect())
        { 
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(176, ChannelWifiSelected, RDetectModel.Instance.NumberOfConnection,RDetectModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRLight())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180, ChannelWifiSelected, RLightModel.Instance.NumberOfConnection,RLightModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRUsb())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(182, ChannelWifiSelected, RUsbModel.Instance.NumberOfConnection,RUsbModel.Instance.SSID));
        }
        else if (SensorsChecker.IsRSocket())
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180 , ChannelWifiSelected, RSocketModel.Instance.NumberOfConnection,RSocketModel.Instance.SSID));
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
        // No sensor or no stored response is treated as failure.
        return GlobalSession.Instance.Sensor?.LastTrameResponse?.IsOK ?? false;
    }

    private async Task HandleSuccessfulResponseAsync()
    {
        this.ValidationText = AppRes.channelwifi_save;

        // 0xF0 is sent before the summary's channel is refreshed, with a one-second wait on each
        // side so the saved message stays visible.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF0));
        await Task.Delay(1000);

        SensorGlobalVallatraLightsViewModel.Instance.UpdateWifiChannel();

        await Task.Delay(1000);
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }

    private async Task HandleFailedResponseAsync()
    {
        // The failure path keeps the error visible for 2000 ms, then clears it and re-enables
        // sending.
        this.ValidationText = AppRes.channelwifi_not_save;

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
        // The half opacity dims the button while a send is in progress.
        this.ButtonSendOpacity = 0.5;
    }

}
