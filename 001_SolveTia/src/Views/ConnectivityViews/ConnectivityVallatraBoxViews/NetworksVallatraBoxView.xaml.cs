/*
 * Lets the user enter a Wi-Fi name and password and hands them to the shared
 * NetworkVallatraBoxViewModel instance. The view binds to that view model and builds its controls
 * only when the device check passes. Button handlers forward to the view model, and finishing the
 * name entry moves focus to the password. Editing either field clears its error flag.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NetworksVallatraBoxView : ContentView
{

    /// <summary>
    /// Shared instance, created when the type is first initialized, so the device check runs at
    /// that point.
    /// </summary>
    public static NetworksVallatraBoxView Instance { get; } = new();

    public NetworksVallatraBoxView()
    {
        // If this check fails, InitializeComponent never runs, so the view stays empty and has no
        // binding context.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = NetworkVallatraBoxViewModel.Instance;
            InitializeComponent();  
            NetworkVallatraBoxViewModel.Instance.VerifyIsWifisCanBeSent();
        }
    }

    private void AddNetworkToSolveTiaButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraBoxViewModel.Instance.AddSolveTiaWifis();
    }

    private void SendWifiNetworkToSensorButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraBoxViewModel.Instance.SendToSensor();
    }

    private void NameOfWifiNetwork_Completed(object sender, EventArgs e)
    {
        NameOfWifiNetwork.Unfocus();
        // Moves focus to the password entry after the name is entered.
        PasswordOfWifiNetwork.Focus();
    }

    private void NameOfWifiNetwork_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Any edit clears the name error flag at once.
        NetworkVallatraBoxViewModel.Instance.SsidHasError = false;
    }

    private void PasswordOfWifiNetwork_Completed(object sender, EventArgs e)
    {
        PasswordOfWifiNetwork.Unfocus();
    }

    private void PasswordOfWifiNetwork_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Any edit clears the password error flag at once.
        NetworkVallatraBoxViewModel.Instance.PasswordHasError = false;
    }
}
