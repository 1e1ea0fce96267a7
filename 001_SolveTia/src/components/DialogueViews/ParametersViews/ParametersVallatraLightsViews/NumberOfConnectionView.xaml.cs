/*
 * Code-behind that binds the shared connection-count view model only for Vallatra Lights and
 * awaits its send on button click.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;

public partial class NumberOfConnectionView : ContentView
{
    public NumberOfConnectionView()
    {
        InitializeComponent();
        if (Utils.Helpers.SensorsChecker.IsVallatraLights()) BindingContext = NumberOfConnectionViewModel.Instance;
    }

    /// <summary>
    /// As an async void handler, any exception from the send is raised on the UI context rather
    /// than returned to a caller.
    /// </summary>
    private async void OnButtonNumberOfConnectionClicked(object sender, EventArgs e)
    {
        await NumberOfConnectionViewModel.Instance.SendNumberOfConnection();
    }
}
