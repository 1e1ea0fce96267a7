/*
 * Provides one shared scroll view for the Vallatra box connectivity screen; it sizes its main
 * layout from the main page width and refreshes pairing, network and restitution state through
 * singleton view models.
 */
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;

public partial class ConnectivityVallatraBoxMainView : ScrollView
{
    /// <summary>
    /// The first access builds the view, so the main page must already exist because the
    /// constructor reads its width.
    /// </summary>
    public static ConnectivityVallatraBoxMainView Instance { get; } = new ConnectivityVallatraBoxMainView();

    public ConnectivityVallatraBoxMainView()
    {
        InitializeComponent();
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public void UpdateAll()
    {
        PairingInformationsVallatraBoxViewModel.Instance.UpdateAll();
        NetworkVallatraBoxViewModel.Instance.UpdateAll();
        AdditionalOptionsConnectivityVallatraBoxViewModel.Instance.UpdateVisibilityOfDatasRestitution();
    }

    public void AdaptDesign(double width)
    {
        // Widths above 1900 get height 1000; 1900 or less, such as 1280, get 2500.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2500;
        }
    }

}
