/*
 * Scrollable page that sets its main layout height from the window width and shows or hides the
 * dosimetry block depending on a sensor check and the selected version.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews;

public partial class ConformityRadNextGenMainView : ScrollView
{
    /// <summary>
    /// Created on first use of the type, so a main page must already exist for the constructor's
    /// width read.
    /// </summary>
    public static ConformityRadNextGenMainView Instance { get; } = new ConformityRadNextGenMainView();

    public ConformityRadNextGenMainView()
	{
		InitializeComponent();
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public void AdaptDesign(double width)
    {
        // Wider than 1900 gives 1000, while 1900 or less gives 2000; a width of 1920 yields 1000.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2000;
        }
    }

    public void SetBlocksVisibility()
    {
        // Any version other than 0 or 3 shows the block, unless the sensor check passes.
        if (SensorsChecker.IsRadConnectGP() ||
            AutotestConformityRadNextGenViewModel.Instance.SelectedVersion == 0 ||
            AutotestConformityRadNextGenViewModel.Instance.SelectedVersion == 3)
        {
            DosimetryConformityRadNextGenView.IsVisible = false;
        }
        else
        {
            DosimetryConformityRadNextGenView.IsVisible = true;
        }
    }
}
