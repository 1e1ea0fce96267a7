/*
 * A scrollable view, shared through one static instance, that binds to the view model's shared
 * instance and sets its main layout's height from a width, first from the main page's width at
 * construction.
 */
using Microsoft.Maui.Controls;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraOpViews;

public partial class ParameterVallatraOpMainView : ScrollView
{
    public static readonly ParameterVallatraOpMainView Instance = new ParameterVallatraOpMainView();

    public ParameterVallatraOpMainView()
    {
        InitializeComponent();

        BindingContext = ParametersVallatraOpMainViewModel.Instance;
        // Application.Current.MainPage must already exist when this class is first used.
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public void AdaptDesign(double width)
    {
        // A narrower width gets a taller layout: 1920 gives 1000, while exactly 1900 gives 2000.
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
