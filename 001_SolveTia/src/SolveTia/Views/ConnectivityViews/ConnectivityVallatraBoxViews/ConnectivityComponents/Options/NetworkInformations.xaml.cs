/*
 * Binds the wifi network options to the shared NetworkVallatraBoxViewModel instance, so all copies
 * share one saved network list, one set of entry fields and one send-button state.
 */
using SolveTia.Datas.Networks;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityPopUpViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.DataGrid;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews.ConnectivityComponents.Options;

public partial class NetworkInformations : ContentView
{
	public NetworkInformations()
	{
		InitializeComponent();
        BindingContext = NetworkVallatraBoxViewModel.Instance;
    }
}
