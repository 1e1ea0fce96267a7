/*
 * A log panel bound to the shared logs view model, whose buttons clear that log or export its
 * text, and which runs sensor checks after every property change.
 */
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.Services;
using SolveTia.Utils;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.DiagnosticSensorViewModels;

namespace SolveTia.Views.DiagnosticSensorViews;

public partial class LogsView : ContentView
{
    public LogsView()
    {
        InitializeComponent();
        // Each LogsView binds to the same singleton, so all of them show one shared log.
        this.BindingContext = LogsViewModel.Instance;
    }


    private void ClearLogsButton_Clicked(object sender, EventArgs e)
    {
        LogsViewModel.Instance.ClearLogs();
    }

    private void ExportTxtButton_Clicked(object sender, EventArgs e)
    {
       LogsReport.Instance.ExportTxt(LogsViewModel.Instance.LogsText);
    }

    #region logsCap

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        try
        {
        // The lights check runs only when both earlier checks return false, and its result is
        // discarded.
        if (!SensorsChecker.IsVallatraBox() && !SensorsChecker.IsVallatraOp())
        {
            SensorsChecker.IsVallatraLights();
        }
        }catch(Exception e)
        {
            Console.WriteLine("Le dernier élément de la liste de logs est null " + e);

        }


    }
    #endregion

}
