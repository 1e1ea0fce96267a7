/*
 * Supplies one shared parameters page: Instance builds it on first use and ResetView drops it so
 * the next access rebuilds it, binding the view model only when the sensor check passes and sizing
 * the layout from the main page width.
 */
using SolveTia.Services;
using SolveTia.Utils.Helpers;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;

public partial class ParametersVallatraBoxOldMainView : ScrollView
{
    private static ParametersVallatraBoxOldMainView parametersVallatraBoxOldMainView;

    public ParametersVallatraBoxOldMainView()
    {
        if (SensorsChecker.IsVallatraBoxOld())
        {
            BindingContext = ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.ParameterVallatraBoxOldMainViewModel.Instance;
        }
        InitializeComponent();

        // Must follow InitializeComponent, which creates MainLayout; width is read only once here.
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public static void ResetView()
    {
        parametersVallatraBoxOldMainView = null;
    }

    public void AdaptDesign(double width)
    {
        if (width > 1900)
        {
            // Width 1920 gives 1000; exactly 1900 falls through to 2000.
            MainLayout.HeightRequest = 1000;
        }
        else
        {
            MainLayout.HeightRequest = 2000;
        }
    }

    public static ParametersVallatraBoxOldMainView Instance
    {
        get
        {
            // Reused until ResetView clears the field.
            if (parametersVallatraBoxOldMainView == null)
            {
                parametersVallatraBoxOldMainView = new ParametersVallatraBoxOldMainView();
            }
            return parametersVallatraBoxOldMainView;
        }
    }

}
