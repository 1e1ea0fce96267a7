/*
 * Binds the pairing information view to the shared read-only view model, whose UpdateAll refreshes
 * what this view shows.
 */
using SolveTia.Datas.Networks;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;

public partial class PairingInformations : ContentView
{
	public PairingInformations()
	{
		InitializeComponent();
        BindingContext = PairingInformationsVallatraBoxViewModel.Instance;

    }
}
