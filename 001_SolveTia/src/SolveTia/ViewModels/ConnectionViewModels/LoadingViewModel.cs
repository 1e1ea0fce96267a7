/*
 * Drives the connection loading screen. SetImage picks the image file and caption for a device
 * identifier, and SetConnectedText later swaps the caption for the connected message. Each
 * property is stored through BaseViewModel's GetValue and SetValue. IsRadNextGenClicked has to be
 * set before SetImage is called with the RadConnect identifier, because it chooses which of that
 * identifier's two variants is shown.
 */
using SolveTia.Resources.Strings;
using Device = SolveTia.Resources.Strings.Device;

namespace SolveTia.ViewModels.ConnectionViewModels;

public class LoadingViewModel:BaseViewModel
{
    public Color TextColor
    {
        get => GetValue<Color>();
        set => SetValue(value);
    }
    public string TextValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public string ImageValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public string TextVerifyUSBStick
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    /// <summary>
    /// The text color is reset and the USB stick hint is cleared first, so only the RadConnect
    /// branch with IsRadNextGenClicked false leaves a hint. An unknown identifier falls to default
    /// and keeps the previous image and caption.
    /// </summary>
    public void SetImage(int iDENTIFIER)
    {
        TextColor = Color.FromHex("#13B7BB");
        TextVerifyUSBStick = "";
        switch (iDENTIFIER)
        {
            case (int)Device.IdentifierConst.VALLATRA_BOX_1:
                ImageValue = "riumbox_white.png";
                TextValue = AppRes.connect_riumbox;
                break;
            case (int)Device.IdentifierConst.VALLATRA_OP:
                ImageValue = "riumop_white.png";
                TextValue = AppRes.connect_riumop;
                break;
            case (int)Device.IdentifierConst.VALLATRA_RADCONNECT:
                if (IsRadNextGenClicked == false)
                {
                    ImageValue = "riumstick_white.png";
                    TextValue = AppRes.connect_riumstick;
                    TextVerifyUSBStick = AppRes.loading_stick_verify_usb;
                }
                else
                {
                    // Unlike the other cases, this caption is a fixed literal rather than an
                    // AppRes string.
                    ImageValue = "radnextgen_white.png";
                    TextValue = "RadConnect";
                }
                break;
            case (int)Device.IdentifierConst.VALLATRA_RDETECT:
                ImageValue = "vallatra_lights_white.png";
                TextValue = AppRes.connect_riumlights;
                break;
            // This case shares its caption with VALLATRA_BOX_1 but has its own image.
            case (int)Device.IdentifierConst.RIUMBOX_GM:
                ImageValue = "riumbox_gm_white.png";
                TextValue = AppRes.connect_riumbox;
                break;
            case (int)Device.IdentifierConst.VALLATRA_CRN:
                ImageValue = "vallatra_crn_white.png";
                TextValue = AppRes.connect_riumcrn;
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Only the caption and color change here; the image chosen by SetImage stays on screen.
    /// </summary>
    public void SetConnectedText()
    {
        TextValue = AppRes.connected;
        TextColor = Colors.White;
    }
    
    public bool IsRadNextGenClicked
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }
    
    public static LoadingViewModel Instance { get; } = new();
    public LoadingViewModel() { }
}
