/*
 * Code-behind that forwards this view's UI events to the shared AlertThresholdVallatraOpViewModel
 * instance: each entry's value change runs that field's check, and the send handler awaits the
 * send of the thresholds. The view model becomes the binding context only when the sensor check
 * passes.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraOpViews;

public partial class AlertThresholdVallatraOpView
{
    public AlertThresholdVallatraOpView()
    {
        // The handlers below call Instance directly, so they reach the view model whether or not
        // it is bound here.
        if(SensorsChecker.IsVallatraOp()) BindingContext = AlertThresholdVallatraOpViewModel.Instance;
        
        InitializeComponent();
    }

    /// <summary>
    /// The await keeps the UI thread free while the thresholds are sent.
    /// </summary>
    private async void SentThresholdToVallatraOp(object sender, EventArgs e)
    {
        await AlertThresholdVallatraOpViewModel.Instance.SentThresholdToVallatraOp();
    }
    
    /// <summary>
    /// Each entry has its own Verify method, for dose rate and cumulative dose at levels 1 and 2.
    /// </summary>
    private void DoseRateEntryLevel1_ValueChange(object sender, EventArgs e)
    {
        AlertThresholdVallatraOpViewModel.Instance.VerifyDoseRateEntryLevel1();
    }

    private void DoseRateEntryLevel2_ValueChange(object sender, EventArgs e)
    {
        AlertThresholdVallatraOpViewModel.Instance.VerifyDoseRateEntryLevel2();
    }

    private void CumulativeDoseEntryLevel1_ValueChange(object sender, EventArgs e)
    {
        AlertThresholdVallatraOpViewModel.Instance.VerifyCumulativeDoseEntryLevel1();

    }

    private void CumulativeDoseEntryLevel2_ValueChange(object sender, EventArgs e)
    {
        AlertThresholdVallatraOpViewModel.Instance.VerifyCumulativeDoseEntryLevel2();
    }
}
