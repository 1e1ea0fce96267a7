/*
 * Popup for changing a Wi-Fi network. It binds to one of two singleton view models, chosen by
 * SensorsChecker.IsVallatraBoxOld(), and its close and update buttons pass their clicks to
 * whichever view model that same check picks.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityPopUpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConnectivityViews.ConnectivityPopups;

public partial class NetworkModificationPopUp : SfPopup
{
	/// <summary>
	/// One shared instance is built when the type is first used. The public constructor can still
	/// create others.
	/// </summary>
	public static NetworkModificationPopUp Instance { get; } = new NetworkModificationPopUp();
	public NetworkModificationPopUp()
	{
		InitializeComponent();
		// The click handlers repeat this check, so the binding and their calls reach the same view
		// model only while the check gives the same answer.
		if(SensorsChecker.IsVallatraBoxOld())
		{
            BindingContext = OldNetworkConfigurationViewModel.Instance;
        }
		else
		{
			BindingContext = NetworkModificationPopUpViewModel.Instance;
		}
	}


    private void CloseButtons_Clicked(object sender, EventArgs e)
	{
        if (SensorsChecker.IsVallatraBoxOld())
        {
            OldNetworkConfigurationViewModel.Instance.ClosePopupWifiInformation();
        }
        else
        {
            NetworkModificationPopUpViewModel.Instance.ClosePopupWifiInformation();
        }
    }
	/// <summary>
	/// This handler only picks the view model. That view model does the checks and the update.
	/// </summary>
	private void UpdateButton_Clicked(object sender, EventArgs e)
	{
        if (SensorsChecker.IsVallatraBoxOld())
        {
            OldNetworkConfigurationViewModel.Instance.VerifyBeforeUpdateWifiNetwork();
        }
        else
        {
            NetworkModificationPopUpViewModel.Instance.VerifyBeforeUpdateWifiNetwork();
        }
    }
}
