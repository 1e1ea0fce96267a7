/*
 * Displays the Rad NextGen sensor panel, with bindings resolved against the shared view model
 * instance and a button that runs the application's disconnection.
 */
using SolveTia.Appli;
using SolveTia.ViewModels.ParametersViewModels.ParametersRadNextGenViewModels;


namespace SolveTia.Views.ParametersViews.ParametersRadNextGenViews;

/// <summary>
///
///  Vue qui indique les caractéristiques du capteur Rad NextGen
/// 
/// </summary>
public partial class SensorGlobalRadNextGenView : ContentView
{
    public SensorGlobalRadNextGenView()
	{

        InitializeComponent();
        this.BindingContext = SensorGlobalRadNextGenViewModel.Instance;

    }

    /// <summary>
    /// Event handlers must return void, so this one is async void and awaits the disconnection
    /// without blocking the UI thread.
    /// </summary>
    private async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();

    }
}
