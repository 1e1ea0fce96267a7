/*
 * Code-behind that binds this view to the shared ActionsVallatraCrnViewModel singleton and hands
 * the reset and reboot clicks to it, awaiting each call.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
namespace SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;






public partial class ActionsVallatraCrnView : ContentView
{
	public ActionsVallatraCrnView()
	{
		InitializeComponent();
        // Every instance of this view binds to the same static view model, so they all share one
        // state.
        BindingContext = ActionsVallatraCrnViewModel.Instance;

    }
    private async void Reset_Product(object sender, EventArgs e)
    {
        await ActionsVallatraCrnViewModel.Instance.ResetProduct();
    }
    private async void Reboot_Product(object sender, EventArgs e)
    {
        await ActionsVallatraCrnViewModel.Instance.RebootProduct();

    }


}
