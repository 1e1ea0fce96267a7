/*
 * Popup that binds to the shared AutotestConformityVallatraBoxViewModel singleton, forwards its
 * serial-number button to that instance, and dismisses itself on close.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxPopups;

public partial class ConformityVallatraBoxReportPopUp : SfPopup
{
    public ConformityVallatraBoxReportPopUp()
    {
    InitializeComponent();
        // The click handler below calls this same Instance, so bindings and the button act on one
        // shared state.
        BindingContext = AutotestConformityVallatraBoxViewModel.Instance;
    }
    private void AssignSerialNumberButton_Clicked(object sender, EventArgs e)
    {
       AutotestConformityVallatraBoxViewModel.Instance.AddSerialNumberButtonClicked();
    }

    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
       Dismiss();
    }
}
