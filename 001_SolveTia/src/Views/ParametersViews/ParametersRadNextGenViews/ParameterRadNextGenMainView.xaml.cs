/*
 * Builds the RadNextGen parameters scroll view, sizes its main layout from the main page width,
 * binds it to the shared view model and sets which subviews show; a static instance is exposed for
 * reuse.
 */
using SolveTia.Utils.Helpers;
using SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Converters;
using SolveTia.Appli;


namespace SolveTia.Views.ParametersViews.ParametersRadNextGenViews
{
    public partial class ParameterRadNextGenMainView : ScrollView
    {
        public static readonly ParameterRadNextGenMainView Instance = new();
        public ParameterRadNextGenMainView()
        {
            InitializeComponent();
            // Needs Application.Current.MainPage already set; a null there throws here.
            AdaptDesign(Application.Current!.MainPage!.Width);
            BindingContext = ViewModels.ParametersViewModels.ParametersRadNextGenViewModels.ParameterRadNextGenViewModel.Instance;
            SetViewsVisibility();
        }



        public void AdaptDesign(double width)
        {
            // Wider screens get a shorter layout; for example, a width of 1920 gives 1000, while
            // exactly 1900 gives 2000.
            if (width > 1900)
            {
                MainLayout.HeightRequest = 1000;
            }
            else
            {
                MainLayout.HeightRequest = 2000;
            }
        }


        public void SetViewsVisibility()
        {
            // The operator view shows only with a Vallatra APD sensor and an internal or advanced
            // license.
            OperatorRadNextGenView.IsVisible = SensorsChecker.IsVallatraApd() && (AppSettings.Select().IsInternalLicense || AppSettings.Select().IsAdvancedLicense);
        }
    }
}
