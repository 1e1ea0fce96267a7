/*
 * Scrollable VallatraOp connectivity screen shared through one static instance; construction sizes
 * its layout from the main page, and callers refresh the web and network view models and toggle a
 * panel by protocol version.
 */
using SolveTia.Sensors.VallatraOp;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;

public partial class ConnectivityVallatraOpMainView : ScrollView
{
	/// <summary>
	/// Built on first access to the type, so the main page must already exist then.
	/// </summary>
	public static ConnectivityVallatraOpMainView Instance { get; } = new ConnectivityVallatraOpMainView();

    public ConnectivityVallatraOpMainView()
	{
		InitializeComponent();
		InitView();
	}
	public void InitView()
	{
		AdaptDesign(Application.Current.MainPage.Width, Application.Current.MainPage.Height);
	}
	public void AdaptDesign(double width, double height)
	{

		// For example, a width of 1920 gives a height of 1000, while 1280 gives 2500.
		if (width > 1900)
		{
			MainLayout.HeightRequest = 1000;

        }
		else
		{
			MainLayout.HeightRequest = 2500;
        }
    }
	public void UpdateAll()
	{
		var vallatraWebInstance = VallatraWebWithVallatraOpViewModel.Instance;
		vallatraWebInstance.UpdateAll();

		var networkInstance = NetworkVallatraOpViewModel.Instance;
		networkInstance.UpdateListOfNetworks();
    }

	public void SetVisibilityViews()
	{
		// Shown only for protocol version 2 or later.
		DataRestitutionModeVallatraOpView.IsVisible = VallatraOpModel.Instance.ProtocolVersion >= 2;
	}
}
