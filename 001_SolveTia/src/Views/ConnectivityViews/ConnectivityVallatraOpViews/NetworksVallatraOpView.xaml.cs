using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;

public partial class NetworksVallatraOpView : ContentView
{
    /// <summary>
    /// Instance du singleton (utilisée par NetworkVallatraOpViewModel pour fermer le popup)
    /// </summary>
    public static NetworksVallatraOpView Instance { get; } = new NetworksVallatraOpView();

    public NetworksVallatraOpView()
    {
        BindingContext = NetworkVallatraOpViewModel.Instance;
        InitializeComponent();
        NetworkVallatraOpViewModel.Instance.VerifyIsWifisCanBeSent();
    }

    // Ajoute le réseau saisi à la liste SolveTia
    private void AddNetworkToSolveTiaButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraOpViewModel.Instance.AddWifi();
    }

    // Envoie les réseaux cochés au capteur
    private void SendWifiNetworkToSensorButton_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraOpViewModel.Instance.SendToSensor();
    }

    private void ClosePopupWifiInformation_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraOpViewModel.Instance.ClosePopupWifiInformation();
    }

    private void UpdateWifiNetwork_Clicked(object sender, EventArgs e)
    {
        NetworkVallatraOpViewModel.Instance.VerifyBeforeUpdateWifiNetwork();
    }
}
