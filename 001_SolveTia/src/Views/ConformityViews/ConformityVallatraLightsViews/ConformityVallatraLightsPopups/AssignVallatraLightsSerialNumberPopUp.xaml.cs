/*
 * Popup for entering a serial number, bound to the shared Vallatra lights autotest view model,
 * whose save and clear actions its buttons call. The entry accepts digits only, saving is left to
 * the view model, and the export button builds the conformity report before closing the popup.
 */
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.ExportReports;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraLightsViews.ConformityVallatraLightsPopups;

public partial class AssignVallatraLightsSerialNumberPopUp : Syncfusion.Maui.Popup.SfPopup {


    public AssignVallatraLightsSerialNumberPopUp() {
        InitializeComponent();
        // Binding to the singleton instance means this popup and any other view using it share the
        // same serial number and data.
        BindingContext = AutotestConformityVallatraLightsViewModel.Instance;
    }

    private void SerialNumberEntry_TextChanged(object? sender, TextChangedEventArgs e)
    {
        // Si le texte est vide, le laisser passer
        if (string.IsNullOrEmpty(e.NewTextValue))
            return;

        // Vérifier si tous les caractères sont des chiffres
        bool containsOnlyNumbers = e.NewTextValue.ToCharArray()
                                            .All(x => char.IsDigit(x));

        // Si ce sont des chiffres, les laisser passer, sinon supprimer le dernier caractère
        ((Entry)sender).Text = containsOnlyNumbers ? e.NewTextValue : e.NewTextValue.Remove(e.NewTextValue.Length - 1);
    }

    private void SaveSerialNumberButton_Clicked(object sender, EventArgs e) {
        AutotestConformityVallatraLightsViewModel.Instance.SaveSerialNumber();
    }

    private async void ExportExcelButton_Clicked(object sender, EventArgs e) {
        var appSettings = AppSettings.Select();
        // Without an internal license, a company name is required; otherwise an alert opens and
        // the popup stays open.
        if (!appSettings.IsInternalLicense && string.IsNullOrEmpty(appSettings.CompanyName)) {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.AlertDialogPopup_Title_MissingInformations, AppRes.AlertDialogPopup_Description_ComlpleteCompanyInformations);
        } else {
            await ComplianceReport.Instance.CreateConformityReport();
            Dismiss();
        }

        // Runs on both branches, so the data is cleared even when the export was refused.
        AutotestConformityVallatraLightsViewModel.Instance.ClearDatas();
    }

    public void OpenPopUp() {
        Show();
    }

    public void CloseButton_OnClicked(object? sender, EventArgs e) {
        Dismiss();
    }
}
