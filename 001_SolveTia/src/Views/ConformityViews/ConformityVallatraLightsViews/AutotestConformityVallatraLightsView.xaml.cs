using SolveTia.Appli;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraLights.RDetect;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraLightsViews;

public partial class AutotestConformityVallatraLightsView : ContentView
{
    #region Window info

    /// <summary>
    /// One shared view, built the first time Instance is read, so the sensor check above runs only
    /// then.
    /// </summary>
    public static AutotestConformityVallatraLightsView Instance { get; } = new();

    /// <summary>
    /// AutotestConformityVallatraLightsView, initializes the view and binds it with the view model
    /// </summary>
    public AutotestConformityVallatraLightsView()
    {
        // When the connected sensor is not Vallatra lights, the constructor returns before
        // InitializeComponent, so the view has no content and no binding context.
        if (!SensorsChecker.IsVallatraLights()) return;
        InitializeComponent();
        BindingContext = AutotestConformityVallatraLightsViewModel.Instance;
    }
    #endregion


    #region Events

    /// <summary>
    /// Event Handler. Manages the button to print the conformity report.
    /// If the report can be printed, shows a popup to edit the conformity report.
    /// </summary>
    private void EditConformityReportButton_Clicked(object sender, EventArgs e)
    {
        // The empty-measures check applies only while an RDetect model exists; without one the
        // popup opens even with no measures.
        if (RDetectModel.Instance != null)
        {
            if (AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Count <= 0)
            {
                AutotestConformityVallatraLightsViewModel.Instance.MeasureErrorLabel = AppRes.error_no_measures_conformity;
                return;
            }
            // Clear any earlier error so it does not stay visible behind the popup.
            AutotestConformityVallatraLightsViewModel.Instance.MeasureErrorLabel = "";
            AutotestConformityVallatraLightsViewModel.Instance.ShowPopupMeasure();

        }
        else
        {
            AutotestConformityVallatraLightsViewModel.Instance.MeasureErrorLabel = "";
            AutotestConformityVallatraLightsViewModel.Instance.ShowPopupMeasure();
        }
    }

    /// <summary>
    /// calls the disconnect process
    /// </summary>
    public void Disconnect_Clicked(object sender, EventArgs e)
    {
        Disconnection.Disconnect();
    }


    #endregion


    #region CheckBox Rdetect conformity

    /// <summary>
    /// The checked value in e is not passed on; the view model updates its own state.
    /// </summary>
    private void CheckIsUSBRdetect_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        AutotestConformityVallatraLightsViewModel.Instance.SetRdetectUsbCompliance();
    }

    private void CheckIsAruRdetect_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        AutotestConformityVallatraLightsViewModel.Instance.SetRdetectAruCompliance();
    }

    private void CheckIsAruRdetectDeported_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        AutotestConformityVallatraLightsViewModel.Instance.SetRdetectAruDeportedCompliance();
    }


    #endregion

    #region Events proccesses


    /// <summary>
    /// Sent the autotest command to run the async method to execute the command
    /// </summary>
    private async void SentAutotestSensor(object sender, EventArgs e)
    {
        // Event handlers must be async void, so nothing awaits this call or sees its exceptions.
        await AutotestConformityVallatraLightsViewModel.Instance.StartSelfTestProcess();
    }

    #endregion
}
