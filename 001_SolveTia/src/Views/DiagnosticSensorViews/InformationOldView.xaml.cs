/*
 * Binds the shared InformationOldViewModel and routes the buttons. Copy goes through the view
 * model, while TXT export, PDF export and PDF mail go through CompleteInformationsReport, each
 * given the view model's current Text.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.DiagnosticSensorViewModels;

namespace SolveTia.Views.DiagnosticSensorViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InformationOldView : ContentView
{
    public InformationOldView()
    {
        InitializeComponent();
        BindingContext = InformationOldViewModel.Instance;
    }

    private void CopyButton_Clicked(object sender, EventArgs e)
    {
        InformationOldViewModel.Instance.CopyInformations();
    }

    private void ExportInTxt_Clicked(object sender, EventArgs e)
    {
        CompleteInformationsReport.Instance.ExportTxt(InformationOldViewModel.Instance.Text);
    }

    private async void ExportInPdf_Clicked(object sender, EventArgs e)
    {
        // ExportPdf is called on the report type itself, not on its Instance as the other buttons
        // do.
        await CompleteInformationsReport.ExportPdf(InformationOldViewModel.Instance.Text);
    }

    private async void SendInPdf_Clicked(object sender, EventArgs e)
    {
        await CompleteInformationsReport.Instance.SendPdfToMail(InformationOldViewModel.Instance.Text);
    }
}
