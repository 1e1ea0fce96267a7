/*
 * Syncfusion list view that, on construction, sets its binding context to the shared network view
 * model Instance matching the sensor the global session currently reports.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using SolveTia.Sensors.Old.VallatraBoxOld.VallatraBoxOld;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using Syncfusion.Maui.ListView;

namespace SolveTia.Components.ListViews
{
    public partial class NetworkListViewSensor : SfListView
    {
        public NetworkListViewSensor()
        {
            this.InitializeComponent();

            // The old-box check runs first and returns early, so it takes priority over the
            // sensor-type checks below.
            if (GlobalSession.Instance.GlobalOldSensor == VallatraBoxOldModel.Instance)
            {
                BindingContext = OldNetworkConfigurationViewModel.Instance;
                return;
            }

            // Op also returns early, so Box and Crn are only tested when it fails.
            if (SensorsChecker.IsVallatraOp())
            {
                BindingContext = NetworkVallatraOpViewModel.Instance;
                return;
            }

            // When no check matches, the constructor leaves BindingContext unchanged.
            if (SensorsChecker.IsVallatraBox())
            {
                BindingContext = NetworkVallatraBoxViewModel.Instance;
            }
            else if (SensorsChecker.IsVallatraCrn())
            {
                BindingContext = NetworkVallatraCrnViewModel.Instance;
            }
        }
    }
}
