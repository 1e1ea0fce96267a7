/*
 * Saves a typed SSID name to the local SSID store and sends it to the connected sensor with a
 * fixed prefix. For sensors above the first protocol version, and always for RSocket, the name
 * goes out in a full wireless-settings frame that repeats the current channel and connection
 * count. Older RLight and RDetect sensors get a frame carrying only the name. After a fixed wait,
 * the last stored response decides between a saved or not-saved message; on success 0xF0 is sent
 * and the summary's SSID is refreshed. Input is capped at ten characters through SsidValueEntered.
 */
using SolveTia.Appli;
using SolveTia.Datas.Ssids;
using SolveTia.Resources.Strings;
using SolveTia.Sensors;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Sensors.VallatraLights.RLight;
using SolveTia.Sensors.VallatraLights.RSocket;
using SolveTia.Sensors.VallatraLights.RUSB;
using SolveTia.Sensors.Trames;
using System.Collections.Generic;
using System.Threading.Tasks;
using SolveTia.Utils.Helpers;

namespace SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
internal class SsidConfigurationViewModel : BaseViewModel
{
    public static SsidConfigurationViewModel Instance { get; } = new SsidConfigurationViewModel();

    public SsidConfigurationViewModel()
    {
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }

    public string TitleAddSsid
    {
        get
        {
            // RDetect takes priority, so the RLight/RSocket title appears only when no RDetect
            // model exists.
            if (RDetectModel.Instance != null)
            {
                return AppRes.add_ssid_detect;
            }

            if (RLightModel.Instance != null || RSocketModel.Instance != null)
            {
                return AppRes.add_ssid_light;
            }

            return string.Empty;
        }
    }

    public List<string> ListOfSsid
    {
        get
        {
            // A fresh list is built from the store on every read, keeping the store's order and
            // any duplicate names.
            var listOfSsidNames = new List<string>();

            foreach(var ssid in Datas.Ssids.Ssid.Select())
            {
                listOfSsidNames.Add(ssid.Name);
            }

            return listOfSsidNames;
        }
    }
    public string ValidationText
    {
        get => this.GetValue<string>();
        set => this.SetValue(value);
    }

    /// <summary>
    /// The send button stays disabled through the 2000 ms wait and the response handling, and
    /// HandleResponseAsync re-enables it.
    /// </summary>
    public async Task SendSsidAsync()
    {
        this.DisableButtonSend();
        await this.SendSsidSettingsAsync();
        await Task.Delay(2000);
        await this.HandleResponseAsync();
    }
    private async Task SendSsidSettingsAsync()
    {
        // The name is inserted into the store before sending, so it is kept even if the sensor
        // rejects it.
        var ssidToSend = new Ssid() { Name = this.SsidValue };
        ssidToSend.Insert();
        OnPropertyChanged(nameof(ListOfSsid));

        // These are independent ifs, not else-if. If several model instances exist, each sends a
        // frame and the later check sees only the last stored reply. No frame is sent for RUsb.
        // Entering "Lab1" sends the prefix followed by "Lab1".
        if (RLightModel.Instance != null)
        {
            if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(GlobalSession.Instance.Sensor))
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180, RLightModel.Instance.ChannelWifi, RLightModel.Instance.NumberOfConnection, "FENBETOR_Detect_" + ssidToSend.Name));
            }
            else
            {
                // Older protocol: only the prefixed name is sent, with null as the second
                // argument.
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(180, null, ["FENBETOR_Detect_" + ssidToSend.Name]));
            }
        }
        if (RDetectModel.Instance != null)
        {
            if (ProtocolVersionComparer.IsAboveFirstProtocolVersion(GlobalSession.Instance.Sensor))
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(176, RDetectModel.Instance.ChannelWifi, RDetectModel.Instance.NumberOfConnection, "FENBETOR_Detect_" + ssidToSend.Name));
            }
            else
            {
                await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize(176, null, ["FENBETOR_Detect_" + ssidToSend.Name]));
            }
        }
        if (RSocketModel.Instance != null)
        {
            await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.SerializeWirelessCommunicationSettings(180, RSocketModel.Instance.ChannelWifi, RSocketModel.Instance.NumberOfConnection, "FENBETOR_Detect_" + ssidToSend.Name));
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
        // No sensor or no response is treated as failure.
        return GlobalSession.Instance.Sensor?.LastTrameResponse?.IsOK ?? false;
    }
    private async Task HandleSuccessfulResponseAsync()
    {
        this.ValidationText = AppRes.ssid_save;

        // 0xF0 is sent before the summary re-reads its SSID, with a one-second wait on each side.
        await GlobalSession.Instance.UsbService.SendToSensor(TramesService.Instance.Serialize((byte)0xF0));
        await Task.Delay(1000);

        SensorGlobalVallatraLightsViewModel.Instance.UpdateSSID();

        await Task.Delay(1000);
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }
    private async Task HandleFailedResponseAsync()
    {
        this.ValidationText = AppRes.ssid_not_save;

        await Task.Delay(2000);
        this.ValidationText = string.Empty;
        this.EnableButtonSend();
    }

    /// <summary>
    /// Holds the value SendSsidSettingsAsync sends; SsidValueEntered copies accepted input into it.
    /// </summary>
    public string SsidValue
    {
        get => this.GetValue<string>();
        set => this.SetValue(value);
    }

    private string _ssidValueEntered;

    public string SsidValueEntered
    {
        get => _ssidValueEntered;
        set
        {
            // Up to 10 UTF-16 characters are accepted. For longer text, raising PropertyChanged
            // makes the bound entry re-read the previous accepted value, so an 11th character is
            // dropped. Null is ignored entirely.
            if (value != null && value.Length <= 10)
            {
                _ssidValueEntered = value;
                SsidValue = value;
            }
            else if (value != null)
            {
                OnPropertyChanged(nameof(SsidValueEntered));
            }
        }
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
        // A dimmed, disabled button blocks a second send while one is in progress.
        this.ButtonSendOpacity = 0.5;
    }

}
