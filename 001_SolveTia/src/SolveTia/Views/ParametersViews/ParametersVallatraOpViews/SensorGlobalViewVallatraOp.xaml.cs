/*
 * Backs a parameters panel whose XAML bindings read the static view-model instance; its button
 * handlers pass reboot and reset requests to that same instance, and disconnection to
 * Disconnection.
 */
using SolveTia.Appli;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;
using System.Runtime.CompilerServices;

namespace SolveTia.Views.ParametersViews.ParametersVallatraOpViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SensorGlobalViewVallatraOp : ContentView
{
    public SensorGlobalViewVallatraOp()
    {
        // Assigned before InitializeComponent so the bindings built while the XAML loads resolve
        // against the view model at once.
        BindingContext = SensorGlobalVallatraOpViewModel.Instance;
        InitializeComponent();
    }
    private async void Reboot_Product(object sender, EventArgs e)
    {
        await SensorGlobalVallatraOpViewModel.Instance.RebootProduct();
    }
    private async void Reset_Product(object sender, EventArgs e)
    {
        await SensorGlobalVallatraOpViewModel.Instance.ResetProduct();
    }
    /// <summary>
    /// Deconnexion
    /// </summary>
    public async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();
    }
}
