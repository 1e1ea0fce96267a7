/*
 * Shows a list bound to the shared network configuration view model singleton, forwarding delete
 * clicks to it and reading a network SSID from edit buttons.
 */
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;


namespace SolveTia.Components.ListViews;

public partial class NetworkListView : ListView
{
    public NetworkListView()
    {
        InitializeComponent();
        // Every instance of this list binds to the same singleton, so they share its state.
        BindingContext = OldNetworkConfigurationViewModel.Instance;
    }

    private void DeleteButton_Clicked(object sender, EventArgs eventArgs)
    {
        OldNetworkConfigurationViewModel.Instance.DeleteButton(sender, eventArgs);
    }

    private async void EditNetworkButton_clicked(object sender, EventArgs e)
    {
        var button = (Syncfusion.Maui.Buttons.SfButton)sender;
        // Throws NullReferenceException if the button has no CommandParameter.
        var networkSSID = button.CommandParameter.ToString();
    }
}
