/*
 * Code-behind for a content view that sets itself up only when a sensor check passes. It then
 * binds to a shared view model and forwards button clicks to it. Typing in an entry clears that
 * field's error flag, and finishing the name entry moves focus to the password entry.
 */
namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.Utils.Helpers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NetworksVallatraCrnView : ContentView
{
    /// <summary>
    /// Gets the instance of the singleton.
    /// </summary>
    public static NetworksVallatraCrnView Instance { get; } = new NetworksVallatraCrnView();

    public NetworksVallatraCrnView()
    {
        // When the check fails, InitializeComponent never runs, so no XAML controls or event
        // handlers exist and the view stays empty.
        if (SensorsChecker.IsVallatraCrn())
        {
            BindingContext = NetworkVallatraCrnViewModel.Instance;
            InitializeComponent();
            NetworkVallatraCrnViewModel.Instance.VerifyIsWifisCanBeSent();
        }
    }

    private void AddNetworkToSolveTiaButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraCrnViewModel.Instance.AddSolveTiaWifis();
    }

    private void SendWifiNetworkToSensorButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraCrnViewModel.Instance.SendToSensor();
    }

    private void NameOfWifiNetwork_Completed(object sender, EventArgs e)
    {
        NameOfWifiNetwork.Unfocus();
        PasswordOfWifiNetwork.Focus();
    }

    private void NameOfWifiNetwork_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Any edit clears the name error flag, so a shown error goes away as soon as the user
        // types.
        NetworkVallatraCrnViewModel.Instance.SsidHasError = false;
    }

    private void PasswordOfWifiNetwork_Completed(object sender, EventArgs e)
    {
        PasswordOfWifiNetwork.Unfocus();
    }

    private void PasswordOfWifiNetwork_TextChanged(object sender, TextChangedEventArgs e)
    {
        NetworkVallatraCrnViewModel.Instance.PasswordHasError = false;
    }
}
