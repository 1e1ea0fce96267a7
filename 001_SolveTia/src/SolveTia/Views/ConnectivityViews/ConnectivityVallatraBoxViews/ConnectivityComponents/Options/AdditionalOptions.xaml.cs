/*
 * Binds this options view to the shared AdditionalOptions view model instance, so every copy of
 * the view reads and edits the same NTP and restitution state.
 */
using SolveTia.Appli;
using SolveTia.Sensors.Trames;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;


namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;

public partial class AdditionalOptions : ContentView
{
	public AdditionalOptions()
	{
		InitializeComponent();
		BindingContext = AdditionalOptionsConnectivityVallatraBoxViewModel.Instance;
	}
}
