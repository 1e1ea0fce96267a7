/*
 * Scroll view for Vallatra CRN parameters, exposed through a static instance, that binds to its
 * view model only when SensorsChecker reports a Vallatra CRN and sizes its main layout from the
 * page width.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
using SolveTia.Utils.Helpers;
using Syncfusion.Maui.Inputs;

namespace SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;





public partial class ParameterVallatraCrnMainView : ScrollView
{
    public static readonly ParameterVallatraCrnMainView Instance = new ParameterVallatraCrnMainView();



    public ParameterVallatraCrnMainView()
	{
		InitializeComponent();
		if (SensorsChecker.IsVallatraCrn())
		{
            BindingContext = ParameterVallatraCrnMainViewModel.Instance;

        }
        // Application.Current.MainPage must already exist when this runs, including when the
        // static Instance is created.
        AdaptDesign(Application.Current.MainPage.Width);
    }

    public void AdaptDesign(double width)
    {
        // A width of 1920 gets height 1000; 1900 or less, such as 1280, gets 1700.
        if (width > 1900)
        {
            MainLayout.HeightRequest = 1000;
        } else
        {
            MainLayout.HeightRequest = 1700;
        }
    }
}
