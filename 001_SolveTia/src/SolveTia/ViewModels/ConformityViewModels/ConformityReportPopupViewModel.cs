/*
 * Holds the PDF and Excel report streams for the conformity report popup, and shows or dismisses
 * that popup through its shared instance.
 */
using SolveTia.Views.ConformityViews;

namespace SolveTia.ViewModels.ConformityViewModels;

class ConformityReportPopupViewModel:BaseViewModel
{
    public MemoryStream PdfStream
    {
        get => GetValue<MemoryStream>();
        set => SetValue(value);
    }
    public MemoryStream ExcelStream
    {
        get => GetValue<MemoryStream>();
        set => SetValue(value);
    }
    /// <summary>
    /// Both streams are assigned before Show is called, so the popup already has its data when it
    /// opens.
    /// </summary>
    public void OpenPopup(MemoryStream pdfStream, MemoryStream excelStream)
    {
        PdfStream = pdfStream;
        ExcelStream = excelStream;
        ConformityReportPopup.Instance.Show(false);
    }
    public void ClosePopup()
    {
        ConformityReportPopup.Instance.Dismiss();
    }
    
    public static ConformityReportPopupViewModel Instance { get; } = new();
    public ConformityReportPopupViewModel() { }
}
