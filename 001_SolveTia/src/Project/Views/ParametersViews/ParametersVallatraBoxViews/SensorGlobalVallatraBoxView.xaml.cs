/*
 * Code-behind for a parameters view that binds to a shared view model only when the connected
 * sensor is detected as a VallatraBox. Its buttons either disconnect or export a report built from
 * the current VallatraBox information.
 */
using SolveTia.Appli;
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraBox;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraBoxViews;

public partial class SensorGlobalVallatraBoxView: ContentView
{
    public SensorGlobalVallatraBoxView()
    {
        InitializeComponent();
        // If the check fails, no BindingContext is assigned here, so the shared view model is
        // never attached.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = SensorGlobalVallatraBoxViewModel.Instance;
        }
    }
    
    private async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await Disconnection.Disconnect();
    }

    private void ExportInPdf_Clicked(object sender, EventArgs e)
    {
        // The information is gathered again on each click, so the exported report reflects the
        // current state.
        CompleteInformationsReport.ExportPdf(VallatraBoxInformationCreator.GetVallatraBoxInformations());
    }

    private void ExportInTxt_Clicked(object sender, EventArgs e)
    {
        CompleteInformationsReport.Instance.ExportTxt(VallatraBoxInformationCreator.GetVallatraBoxInformations());
    }
}
