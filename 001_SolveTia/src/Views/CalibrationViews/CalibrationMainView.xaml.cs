/*
 * Provides one shared calibration screen bound to the shared calibration view model. InitView
 * builds the XAML layout once, then on every call shows the blocks that match the sensor type
 * SensorsChecker reports and sizes them to the main page. ResetView drops the cached view so the
 * next Instance read builds a new one.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Views.CalibrationViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalibrationMainView : ScrollView
    {
        private bool isInit;
        public CalibrationMainView()
        {
            // The binding context is set before InitView runs InitializeComponent.
            BindingContext = CalibrationMainViewModel.Instance;

            InitView();
        }

        public void AdaptDesign(double width, double height)
        {
            // For example, a width of 1920 gives a height of 1000, and 1280 gives 2000.
            if (width > 1900)
            {
                MainLayout.HeightRequest = 1000;
            }
            else
            {
                MainLayout.HeightRequest = 2000;
            }

            if (SensorsChecker.IsVallatraOp())
            {
                DatasInstantBlock.HeightRequest = 350;
                SpectrometryBlock.HeightRequest = 590;
            }
        }

        
        public static CalibrationMainView Instance
        {
            get
            {
                _instance ??= new CalibrationMainView();
                return _instance;
            }
        }

        /// <summary>
        /// After ResetView, the ??= in Instance replaces the nulled field.
        /// </summary>
        private static CalibrationMainView _instance = new CalibrationMainView();

        internal static void ResetView()
        {
            _instance = null;
        }

        public void InitView()
        {
            // Verify that view has not been already initialized
            if (!isInit)
            {
                // isInit keeps repeated InitView calls from rebuilding the layout, so they only
                // refresh visibility and size.
                InitializeComponent();
                isInit = true;
            }

            DosimetryBlock.IsVisible = !SensorsChecker.IsVallatraCrn();

            DatasInstantBlock.IsVisible = true;
            SpectrometryBlock.IsVisible = SensorsChecker.IsVallatraOp();
            CountBlock.IsVisible = SensorsChecker.IsVallatraCrn();

            AdaptDesign(Application.Current.MainPage.Width, Application.Current.MainPage.Height);

            Opacity = 1;
            IsEnabled = true;
        }

        public void Disconnect()
        {
            CalibrationMainViewModel.Instance.Disconnect();
        }
    }
}
