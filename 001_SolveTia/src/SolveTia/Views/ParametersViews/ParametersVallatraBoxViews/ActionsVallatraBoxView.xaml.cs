/*
 * Code-behind whose button handlers forward reset and reboot requests to the shared view model
 * singleton, which is also the binding context.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;
using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Utils.Helpers;

using AppRes = SolveTia.Resources.Strings.AppRes;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxViews;
public partial class ActionsVallatraBoxView : ContentView
{
    public ActionsVallatraBoxView()
    {
        InitializeComponent();
        BindingContext = ActionsVallatraBoxViewModel.Instance;
    }
    /// <summary>
    /// Event handlers must be async void; awaiting lets the UI thread stay responsive while the
    /// reset runs.
    /// </summary>
    async void Reset_Product(object sender, EventArgs e)
    {
        await ActionsVallatraBoxViewModel.Instance.ResetProduct();
    }

    async void Reboot_Product(object sender, EventArgs e)
    {
        await ActionsVallatraBoxViewModel.Instance.RebootProduct();
    }

}
