/*
 * Code-behind for a popup that keeps one shared instance, binds to the shared view model only when
 * a sensor check passes, starts a self-test on that view model and closes itself from two
 * handlers.
 */
namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnPopups;

using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.ConformityVallatraCrnPopUpViewModels;

public partial class CheckListConformityVallatraCrnPopUp
{
    /// <summary>
    /// Built when the type is first initialized, so the constructor's sensor check runs then, not
    /// when the popup is shown.
    /// </summary>
    public static CheckListConformityVallatraCrnPopUp Instance { get; } = new CheckListConformityVallatraCrnPopUp();


    public CheckListConformityVallatraCrnPopUp()
    {
        InitializeComponent();
        // If the check fails, the binding context is left unchanged.
        if (SensorsChecker.IsVallatraCrn()) this.BindingContext =
            CheckListConformityVallatraCrnPopUpViewModel.Instance;
    }

    private async void SentAutotestSensor(object sender, EventArgs e)
    {
        // Calls the view model's shared instance directly, not through the binding context, so
        // this runs even when that context was never set.
        await CheckListConformityVallatraCrnPopUpViewModel.Instance.StartSelfTestProcess();
    }

    private void TerminateControls(object sender, EventArgs e)
    {
        this.Dismiss();
    }

    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        this.Dismiss();
    }
}
