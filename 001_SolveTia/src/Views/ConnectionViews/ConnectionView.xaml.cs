/*
 * Handles taps on the product connection cards. Five handlers await UsbService.ConnectSensor. On
 * failure they open the shared no-sensor popup with that product's title and check text and stop.
 * On success they ask MainPage to show the loading view, passing an integer fixed per card. The
 * RadNextGen path also sets LoadingViewModel.IsRadNextGenClicked to true before navigating, and
 * the stick path resets it to false; the VallatraBox and stick cards instead store a singleton
 * model in GlobalSession.GlobalOldSensor and start that product's own USB service, without
 * awaiting or checking a result.
 */
using SolveTia.Components.Cards;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Old.VallatraBoxOld;
using SolveTia.Sensors.Stick;

namespace SolveTia.Views.ConnectionViews;

public partial class ConnectionView
{
    protected internal int ConnectingProductIdentifier;
    /// <summary>
    /// Built once on first use of the type; the public constructor can still create further
    /// instances that this property does not return.
    /// </summary>
    public static ConnectionView Instance { get; }= new ();

    public ConnectionView()
    {
        InitializeComponent();
    }

    private async void VallatraOpConnectCard_Clicked(object? sender, EventArgs e)
    {
        var isConnected = await GlobalSession.Instance.UsbService.ConnectSensor();
        if (!isConnected)
        {
            NoSensorDetectedDialogViewModel.Instance.OpenPopup(AppRes.NoSensorDetectedDialog_Title_NoVallatraOp,
                AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraOpCorrectlyConnected, true);
            // Returning here keeps navigation from happening while no sensor is connected, so the
            // popup is the only feedback.
            return;
        }

        await MainPage.GetInstance().GoLoadingView(5);
    }

    private async void VallatraBox2ConnectCard_Clicked(object? sender, EventArgs e)
    {
        var isConnected = await GlobalSession.Instance.UsbService.ConnectSensor();
        if (!isConnected)
        {
            NoSensorDetectedDialogViewModel.Instance.OpenPopup(AppRes.NoSensorDetectedDialog_Title_NoVallatraBox,
                AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraBoxCorrectlyConnected, true);
            return;
        }

        await MainPage.GetInstance().GoLoadingView(3);
    }

    private async void VallatraLightsConnectCard_Clicked(object? sender, EventArgs e)
    {
        var isConnected = await GlobalSession.Instance.UsbService.ConnectSensor();
        if (!isConnected)
        {
            NoSensorDetectedDialogViewModel.Instance.OpenPopup(AppRes.NoSensorDetectedDialog_Title_NoVallatraLights,
                AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraLightsCorrectlyConnected, true);
            return;
        }

        await MainPage.GetInstance().GoLoadingView(10);
    }
    
    private async void VallatraCRNConnectCard_Clicked(object? sender, EventArgs e)
    {
        var isConnected = await GlobalSession.Instance.UsbService.ConnectSensor();
        if (!isConnected)
        {
            NoSensorDetectedDialogViewModel.Instance.OpenPopup(AppRes.NoSensorDetectedDialog_Title_NoVallatraCRN,
                AppRes.NoSensorDetectedDialog_CheckText_VerifyVallatraCRNCorrectlyConnected, true);
            return;
        }

        await MainPage.GetInstance().GoLoadingView(18);
    }

    private async void RadNextGenConnectCard_Clicked(object? sender, EventArgs e)
    {
        var isConnected = await GlobalSession.Instance.UsbService.ConnectSensor();
        if (!isConnected)
        {
            NoSensorDetectedDialogViewModel.Instance.OpenPopup(AppRes.NoSensorDetectedDialog_Title_NoRadNextGen,
                AppRes.NoSensorDetectedDialog_CheckText_VerifyRadNextGenCorrectlyConnected, true);
            return;
        }

        // Set before navigation so the shared view model already carries the flag once the loading
        // view is shown.
        ViewModels.ConnectionViewModels.LoadingViewModel.Instance.IsRadNextGenClicked = true;
        await MainPage.GetInstance().GoLoadingView(6);
    }

    private void VallatraBoxConnectCard_Clicked(object? sender, EventArgs e)
    {
        // The session's old-sensor slot is filled before the service is called, so the model is in
        // place when connecting starts.
        GlobalSession.Instance.GlobalOldSensor =   Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance;
        Services.UsbVallatraBoxService.Instance.ConnectVallatraBox();
    }

    private void VallatraStickConnectCard_Clicked(object? sender, EventArgs e)
    {
        // Cleared here so a flag left true by an earlier RadNextGen tap does not carry over to the
        // stick flow.
        ViewModels.ConnectionViewModels.LoadingViewModel.Instance.IsRadNextGenClicked = false;
        GlobalSession.Instance.GlobalOldSensor =  StickModel.Instance;
        Services.UsbStickService.Instance.ConnectStick();
    }
}
