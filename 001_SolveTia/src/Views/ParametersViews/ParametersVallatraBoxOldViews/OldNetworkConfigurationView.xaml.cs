/*
 * Binds the view to the shared OldNetworkConfigurationViewModel singleton, checks the selected
 * Wi-Fi networks once at construction, and forwards the enterprise checkbox and the add and send
 * buttons to that view model.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;

public partial class OldNetworkConfigurationView : ContentView
{
    public OldNetworkConfigurationView()
    {
        // Set before InitializeComponent so the bindings resolve against the view model as soon as
        // the XAML is loaded.
        BindingContext = OldNetworkConfigurationViewModel.Instance;
        InitializeComponent();
        OldNetworkConfigurationViewModel.Instance.VerifyWifisSelected();
    }

    // Active ou désactive l'identifiant (réservé WPA2 Entreprise)
    private void EnterpriseWifiCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The flag is stored first so that it already holds the new value when
        // EnableDisableLoginEntry runs.
        OldNetworkConfigurationViewModel.Instance.IsCheckEnterpriseWifi = e.Value;
        OldNetworkConfigurationViewModel.Instance.EnableDisableLoginEntry();
    }

    // Ajoute le réseau saisi à la liste SolveTia
    private void AddNetworkButton_Clicked(object sender, EventArgs e)
    {
        OldNetworkConfigurationViewModel.Instance.AddWifi();
    }

    // Envoie les réseaux cochés au VallatraBox
    private async void SendWifiNetworkToSensorButton_Clicked(object sender, EventArgs e)
    {
        await OldNetworkConfigurationViewModel.Instance.SendButtonClicked();
    }
}
