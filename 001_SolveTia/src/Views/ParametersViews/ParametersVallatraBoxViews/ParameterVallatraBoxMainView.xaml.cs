/*
 * A single static scroll view binds its view model only when the sensor check passes, then sizes
 * its layout from the main page width.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxViews;
public partial class ParameterVallatraBoxMainView : ScrollView
{
    public static readonly ParameterVallatraBoxMainView Instance = new ParameterVallatraBoxMainView();
    public ParameterVallatraBoxMainView()
    {
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = ParameterVallatraBoxMainViewModel.Instance;
        }
        InitializeComponent();
        // Must follow InitializeComponent so MainLayout exists; needs MainPage set before Instance
        // is first used.
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public void AdaptDesign(double width)
    {
        // Width 1920 gives 1000; width 1280 gives 2000.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2000;
        }
    }
}
