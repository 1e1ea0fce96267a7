using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

public partial class ConnectivityVallatraCrnMainView : ScrollView
{
	/// <summary>
	/// Built once when the type is first used; the constructor reads the main page's width, so a
	/// main page must already exist by then.
	/// </summary>
	public static ConnectivityVallatraCrnMainView Instance { get; } = new ConnectivityVallatraCrnMainView();

    public ConnectivityVallatraCrnMainView()
	{
		InitializeComponent();

        // Height is set from the width at construction only; later width changes need another
        // AdaptDesign call.
        AdaptDesign(Application.Current.MainPage.Width);
    }


    public void UpdateAll()
    {
        // All three sections follow one flag, read before the view models below refresh.
        NetworksView.IsVisible = PairingInformationsVallatraCrnViewModel.Instance.IsVisibleActivated;
        VallatraWebWithView.IsVisible = PairingInformationsVallatraCrnViewModel.Instance.IsVisibleActivated;
        AdditionalOptionsConnectivityView.IsVisible = PairingInformationsVallatraCrnViewModel.Instance.IsVisibleActivated;

        PairingInformationsVallatraCrnViewModel.Instance.UpdateAll();
        NetworkVallatraCrnViewModel.Instance.UpdateAll();
        AdditionalOptionsConnectivityVallatraCrnViewModel.Instance.UpdateVisibilityOfDatasRestitution();
    }

    public void AdaptDesign(double width)
    {
        // A width of 1920 gives height 1000; exactly 1900 or less gives 2100.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2100;
        }
    }
}
