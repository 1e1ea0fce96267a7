/*
 * Popup that binds to the shared AutotestConformityVallatraCrnViewModel.Instance and forwards its
 * serial-number button to that same instance; the close button only dismisses it.
 */
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnPopups;

public partial class ConformityVallatraCrReportPopUp : SfPopup
{
    public ConformityVallatraCrReportPopUp()
    {
        InitializeComponent();

        // Binding to the singleton means this popup shows the same state as any other view using
        // Instance.
        BindingContext = SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.AutotestConformityVallatraCrnViewModel.Instance;
    }

    private void AssignSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels.AutotestConformityVallatraCrnViewModel.Instance.AddSerialNumberButtonClicked();
    }
    
    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
    }
}
