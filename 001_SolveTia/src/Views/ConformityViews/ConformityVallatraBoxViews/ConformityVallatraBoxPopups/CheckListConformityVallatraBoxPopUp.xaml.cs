/*
 * Code-behind for a popup that binds to the shared checklist view model only when
 * SensorsChecker.IsVallatraBox() is true, starts its self-test on request, and closes itself from
 * two handlers.
 */
using CommunityToolkit.Maui.Extensions;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.ConformityVallatraBoxPopUpViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxPopups;

public partial class CheckListConformityVallatraBoxPopUp
{
    public static CheckListConformityVallatraBoxPopUp Instance { get; } = new();
    
    public CheckListConformityVallatraBoxPopUp()
    {
        InitializeComponent();
        // When this is false, BindingContext stays unset and the XAML bindings have no source.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = CheckListConformityVallatraBoxPopUpViewModel.Instance;
        }
    }

    private async void SentAutotestSensor(object sender, EventArgs e)
    {
        // Calls the shared view model directly rather than through BindingContext, so the
        // self-test starts even when the check in the constructor was false.
        await CheckListConformityVallatraBoxPopUpViewModel.Instance.StartSelfTestProcess();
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
