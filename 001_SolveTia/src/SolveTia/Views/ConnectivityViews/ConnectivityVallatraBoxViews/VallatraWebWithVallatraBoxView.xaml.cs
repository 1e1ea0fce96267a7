/*
 * A content view bound to the view model's static Instance, whose event handler forwards pairing
 * to that instance's PairSensor method.
 */
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;

public partial class VallatraWebWithVallatraBoxView : ContentView
{
	public VallatraWebWithVallatraBoxView()
	{
		InitializeComponent();
        // Binding is set after InitializeComponent, using the static Instance rather than
        // constructing a new view model.
        this.BindingContext = VallatraWebWithVallatraBoxViewModel.Instance;
	}
    
    /// <summary>
    /// Async void matches the event handler signature, so the caller cannot await PairSensor.
    /// </summary>
    private async void AppairVallatraBoxToVallatraWeb(object sender, EventArgs e)
            => await VallatraWebWithVallatraBoxViewModel.Instance.PairSensor();
}
