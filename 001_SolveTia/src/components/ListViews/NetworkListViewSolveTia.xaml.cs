/*
 * Code-behind for a network list that routes its bindings and button events to the network view
 * model for the connected sensor family. The constructor tests the sensor kind in a fixed order
 * and binds to the first matching singleton. The delete and edit handlers repeat that same order,
 * so each event reaches the view model that supplies the list's data. Editing runs only while the
 * web service reports a valid cookie.
 */
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Old.VallatraBoxOld;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;

namespace SolveTia.Components.ListViews;

public partial class NetworkListViewSolveTia
{
    public NetworkListViewSolveTia()
    {
        InitializeComponent();

        // The first check that returns true wins. If no check matches, including the old-box
        // equality test, no binding context is set here.
        if (SensorsChecker.IsVallatraOp())
            BindingContext = NetworkVallatraOpViewModel.Instance;

        else if (SensorsChecker.IsVallatraBox())
            BindingContext = NetworkVallatraBoxViewModel.Instance;

        else if (SensorsChecker.IsVallatraCrn())
            BindingContext = NetworkVallatraCrnViewModel.Instance;

        else if (GlobalSession.Instance.GlobalOldSensor == Sensors.Old.VallatraBoxOld.VallatraBoxOld.VallatraBoxOldModel.Instance)
            BindingContext = OldNetworkConfigurationViewModel.Instance;
    }
    
    /// <summary>
    /// Any sensor not matched by the three checks falls through to the old-configuration view
    /// model's delete handler.
    /// </summary>
    private void DeleteButton_Clicked(object sender, EventArgs eventArgs)
    {
        if (SensorsChecker.IsVallatraOp())
            NetworkVallatraOpViewModel.Instance.DeleteWifiNetwork(sender, eventArgs);
        
        else if (SensorsChecker.IsVallatraBox())
            NetworkVallatraBoxViewModel.Instance.DeleteWifiNetwork(sender, eventArgs);
        
        else if (SensorsChecker.IsVallatraCrn())
            NetworkVallatraCrnViewModel.Instance.DeleteWifiNetwork(sender, eventArgs);
        
        else
            OldNetworkConfigurationViewModel.Instance.DeleteButton(sender, eventArgs);
    }
    
    private async void EditNetworkButton_clicked(object sender, EventArgs eventArgs)
    {
        // The cookie check comes before any sensor routing, so an invalid session blocks edits for
        // every sensor family.
        if (VallatraWeb.VallatraWebService.Instance.CheckIfCookieIsValid())
        {
            // Only the Op modify call is awaited. The other branches start their call without
            // waiting for it.
            if (SensorsChecker.IsVallatraOp())
                await NetworkVallatraOpViewModel.Instance.ModifyWifiNetwork(sender, eventArgs);

            else if (SensorsChecker.IsVallatraBox())
                NetworkVallatraBoxViewModel.Instance.ModifyWifiNetwork(sender, eventArgs);
        
            else if (SensorsChecker.IsVallatraCrn())
                NetworkVallatraCrnViewModel.Instance.ModifyWifiNetwork(sender, eventArgs);
        
            else
                OldNetworkConfigurationViewModel.Instance.EditNetworkButton_clicked(sender, eventArgs);
        }
        else
        {
            // Shows a localized title and subtitle instead of opening the edit flow.
            Dialogs.AlertDialogPopupViewModel.Instance.OpenPopup(
                AppRes.impossible_modif_network,AppRes.subtitle_network_modif
            );
        }
    }
}
