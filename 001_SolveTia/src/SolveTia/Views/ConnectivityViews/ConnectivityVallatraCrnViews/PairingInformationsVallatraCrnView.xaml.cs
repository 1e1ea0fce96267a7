/*
 * Code-behind for a pairing-information page: it connects the page to the shared view-model
 * instance, and hands a button click and a switch toggle to that view model or to the
 * disconnection logic.
 */
using SolveTia.Appli;
using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Components.Labels;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using Syncfusion.Maui.Buttons;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

public partial class PairingInformationsVallatraCrnView
{
    public PairingInformationsVallatraCrnView()
    {
        InitializeComponent();
        // When this check fails, BindingContext stays unset and the page's bindings have no
        // source.
        if (SensorsChecker.IsVallatraCrn())
            BindingContext = PairingInformationsVallatraCrnViewModel.Instance;
    }

    private async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();
    }

    private async void SfSwitch_OnStateChanged(object sender,
        SwitchStateChangedEventArgs switchStateChangedEventArgs)
    {
        // NewValue is a nullable bool, so both null and false send false and only true sends true.
        await PairingInformationsVallatraCrnViewModel.Instance
            .SendOptionWifi(switchStateChangedEventArgs.NewValue == true
                ? true
                : false);
    }

}
