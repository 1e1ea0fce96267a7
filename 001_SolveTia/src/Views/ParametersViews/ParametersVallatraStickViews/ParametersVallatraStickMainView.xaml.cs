/*
 * Parameter scroll view kept as a lazily created shared instance. The first read of Instance
 * builds the view, binds it to the view model singleton and passes the main page width to
 * AdaptDesign. ResetView drops the cached view, so the next read builds a new one.
 */
namespace SolveTia.Views.ParametersViews.ParametersVallatraStickViews
{
    using System.Diagnostics.CodeAnalysis;

    using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;

    public partial class ParametersVallatraStickMainView : ScrollView
    {
        static ParametersVallatraStickMainView? parametersVallatraStickMainView;
        public static ParametersVallatraStickMainView Instance
        {
            get
            {
                parametersVallatraStickMainView ??= new ParametersVallatraStickMainView();
                return parametersVallatraStickMainView;
            }
        }
        public ParametersVallatraStickMainView()
        {
            InitializeComponent();
            this.BindingContext = ParametersVallatraStickMainViewModel.Instance;
            // Application.Current.MainPage is read at construction, so Instance has to be read
            // only after a main page exists.
            AdaptDesign(Application.Current.MainPage.Width);
        }
        /// <summary>
        /// Reset the view.
        /// </summary>
        public static void ResetView()
        {
            parametersVallatraStickMainView = null;
        }
        public void AdaptDesign(double width)
        {
        }
    }
}
