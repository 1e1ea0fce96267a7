/*
 * Sets the shared view model as this view's binding context only when a sensor check passes, and
 * starts the disconnection routine when the button's click handler runs.
 */
using SolveTia.Appli;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;

public partial class PairingInformationsVallatraBoxView : ContentView
{
    #region Constructors
    public PairingInformationsVallatraBoxView()
    {
        InitializeComponent();

        // If this check fails, no context is assigned here, so bindings use whatever context the
        // view inherits from its parent.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = PairingInformationsVallatraBoxViewModel.Instance;
        }
    }
    #endregion

    #region Event Handlers
    private async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();
    }
    #endregion
}
