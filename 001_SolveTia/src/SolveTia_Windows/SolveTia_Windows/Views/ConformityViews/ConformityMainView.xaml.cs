/*
 * Shows conformity controls in a scroll view that is kept as a single shared instance and bound to
 * the shared conformity view model. On construction it shows either the VallatraLights blocks or
 * the other measurement blocks, based on SensorsChecker.IsVallatraLights, and sets the main layout
 * height from the main page width.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels;

namespace SolveTia.Views.ConformityViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConformityMainView : ScrollView
    {
        private static ConformityMainView _instance = new ConformityMainView();

        public static ConformityMainView Instance
        {
            get
            {
                // This is null only after ResetView, so the next access builds a new view that
                // rereads the sensor type and page size.
                if (_instance == null)
                {
                    _instance = new ConformityMainView();
                }
                return _instance;
            }
        }

        public ConformityMainView()
        {
            InitializeComponent();
            BindingContext = ConformityMainViewModel.Instance;
            SetBlocksVisibility();
            // Application.Current.MainPage must already be set, because its size is read here.
            AdaptDesign(Application.Current.MainPage.Width, Application.Current.MainPage.Height);
        }

        public void SetBlocksVisibility()
        {
            if (SensorsChecker.IsVallatraLights())
            {
                AutotestViewVallatraLights.IsVisible = true;
                // The count-rate block is shown only when an RDetectModel instance exists.
                if (RDetectModel.Instance != null)
                {
                    CountRateVallatraLights.IsVisible = true;
                }
                else
                {
                    CountRateVallatraLights.IsVisible = false;
                }
                ExportConformityVallatraOp.IsVisible = false;
                MeasureVallatraOp.IsVisible = false;
                SpectrometryConformityView.IsVisible = false;
                return;
            }

            AutotestViewVallatraLights.IsVisible = false;
            CountRateVallatraLights.IsVisible = false;
            ExportConformityVallatraOp.IsVisible = true;
            MeasureVallatraOp.IsVisible = true;
            SpectrometryConformityView.IsVisible = true;
        }

        public void AdaptDesign(double width, double height)
        {
            // A wide screen, such as width 1920, gets a height of 1000, and any width up to 1900
            // gets 2500.
            if (width > 1900d)
            {
                MainLayout.HeightRequest = 1000d;
                return;
            }
            MainLayout.HeightRequest = 2500d;
        }

        internal static void ResetView()
        {
            _instance = null;
        }
    }
}
