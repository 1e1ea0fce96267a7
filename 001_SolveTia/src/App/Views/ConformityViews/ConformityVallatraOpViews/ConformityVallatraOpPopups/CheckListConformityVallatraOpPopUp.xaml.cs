/*
 * Code-behind for a popup that binds to one shared view model instance, starts its self-test, or
 * dismisses itself.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.ConformityVallatraOpPopUpViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews.ConformityVallatraOpPopups;

public partial class CheckListConformityVallatraOpPopUp
{
	public CheckListConformityVallatraOpPopUp()
	{
		this.InitializeComponent();
		
		// When this check fails, BindingContext stays unset and the XAML bindings have no source.
		if (Utils.Helpers.SensorsChecker.IsVallatraOp())
		{
			this.BindingContext = CheckListConformityVallatraOpPopUpViewModel.Instance;
		}
	}

	private async void SentAutotestSensor(object sender, EventArgs e)
	{
		// Calls the shared instance directly, so the self-test starts even when BindingContext was
		// never set.
		await CheckListConformityVallatraOpPopUpViewModel.Instance.StartSelfTestProcess();
	}
	private void TerminateControls(object sender, EventArgs e)
	{
		this.Dismiss();
	}
	private void CloseButton_OnClicked(object sender, EventArgs e)
	{
		this.Dismiss();
	}
}
