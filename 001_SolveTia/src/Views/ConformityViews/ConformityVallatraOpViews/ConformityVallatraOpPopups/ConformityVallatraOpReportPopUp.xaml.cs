/*
 * Shows the conformity report in a popup whose bindings read from the shared
 * AutotestConformityVallatraOpViewModel instance, while its handlers forward clicks to that view
 * model or change its spectrometry state. The spectrometry button toggles the state and restyles
 * itself to match. Closing the popup clears the cached instance, so the next Instance access
 * builds a new popup.
 */
using SolveTia.Datas.MeasuresDatas;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using Syncfusion.Maui.Popup;
using Button = Microsoft.Maui.Controls.Button;

namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews.ConformityVallatraOpPopups;

public partial class ConformityVallatraOpReportPopUp : SfPopup
{
    /// <summary>
    /// Rebuilds the popup lazily when a previous close has set the cached field to null.
    /// </summary>
    public static ConformityVallatraOpReportPopUp Instance => _instance ??= new ConformityVallatraOpReportPopUp();

    /// <summary>
    /// Created eagerly when the type is first used, so the first Instance read returns this object.
    /// </summary>
    static ConformityVallatraOpReportPopUp _instance = new ConformityVallatraOpReportPopUp();

    public ConformityVallatraOpReportPopUp()
    {
        InitializeComponent();
        BindingContext = AutotestConformityVallatraOpViewModel.Instance;
    }

    private void AssignSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        AutotestConformityVallatraOpViewModel.Instance.AddSerialNumberButtonClicked();
    }

    private void ConformitySpectrometry_Change(object sender, EventArgs e)
    {
        var button = (Button)sender;
        
        // Undefined or not compliant becomes compliant, and compliant becomes not compliant; any
        // other state leaves the state and the button as they are.
        if (AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.UNDEFINED ||
            AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.NOT_COMPLIANT)
        {
            AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState = MEASURE_STATE.COMPLIANT;
            button.Text = AppRes.conforme;
            button.BackgroundColor = Color.FromHex("#B1E6E8");
            button.TextColor = Color.FromHex("#13B7BB");
            button.BorderColor = Color.FromHex("#13B7BB");
        }
        else if (AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState == MEASURE_STATE.COMPLIANT)
        {
            AutotestConformityVallatraOpViewModel.Instance.SpectrometryMeasureCurrentState = MEASURE_STATE.NOT_COMPLIANT;
            button.Text = AppRes.non_conforme;
            button.BackgroundColor = Color.FromHex("#707070");
            button.TextColor = Colors.White;
            button.BorderColor = Color.FromHex("#E0E0E0");
        }
    }

    public void OpenPopUp()
    {
        Show();
    }

    public void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
    }

    private void SfPopup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Dropping the reference makes the next Instance read construct a fresh popup with a new
        // component tree.
        _instance = null;
    }
}
