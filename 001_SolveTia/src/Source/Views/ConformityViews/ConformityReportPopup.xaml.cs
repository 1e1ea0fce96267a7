/*
 * Code-behind for a Syncfusion popup that uses one shared view model instance: closing goes
 * through that view model, and each export button passes its prepared PDF or Excel stream to the
 * save service.
 */
using SolveTia.Services;
using SolveTia.ViewModels.ConformityViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews;

public partial class ConformityReportPopup : SfPopup
{
    public static ConformityReportPopup Instance { get; } = new();
    public ConformityReportPopup()
    {
        InitializeComponent();
        // Any popup instance binds to this same view model, so they all show the same report
        // state.
        BindingContext = ConformityReportPopupViewModel.Instance;
    }
    
    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        ConformityReportPopupViewModel.Instance.ClosePopup();
    }
    
    private async void ExportPdfButton_Clicked(object? sender, EventArgs e)
    {
        // The flag is true for the PDF stream and false for the Excel stream below.
        await SaveStreamService.Instance.SaveConformityReport(ConformityReportPopupViewModel.Instance.PdfStream,true);
    }
    
    private async void ExportExcelButton_Clicked(object? sender, EventArgs e)
    {
        await SaveStreamService.Instance.SaveConformityReport(ConformityReportPopupViewModel.Instance.ExcelStream,false);
    }
}
