/*
 * Binds the pairing component to the shared VallatraWeb pairing view model, so its button, loader
 * and message follow the progress of PairSensor.
 */
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;

public partial class VallatraWebWithVallatraBoxComponent : ContentView
{
	public VallatraWebWithVallatraBoxComponent()
	{
		InitializeComponent();
        BindingContext = VallatraWebWithVallatraBoxViewModel.Instance;
    }
}
