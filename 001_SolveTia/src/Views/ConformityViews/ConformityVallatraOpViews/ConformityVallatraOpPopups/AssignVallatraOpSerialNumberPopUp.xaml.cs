/*
 * Popup code-behind that binds to the shared AutotestConformityVallatraOpViewModel instance and
 * forwards button clicks to it: one saves the serial number, one exports after checking company
 * details, and one closes the popup.
 */
using SolveTia.Appli;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using SolveTia.Components.Dialogs;
using Syncfusion.Maui.Popup;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.VallatraOp;

namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews.ConformityVallatraOpPopups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AssignVallatraOpSerialNumberPopUp : SfPopup
{
    public AssignVallatraOpSerialNumberPopUp()
    {
        InitializeComponent();
        // The click handlers call this same singleton, so the bound fields and the handler actions
        // work on one shared state.
        BindingContext = AutotestConformityVallatraOpViewModel.Instance;
    }

    private void SaveSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        AutotestConformityVallatraOpViewModel.Instance.SaveSerialNumber();
    }

    private async void ExportExcelButton_Clicked(object sender, EventArgs e)
    {
        AppSettings appSettings = AppSettings.Select();
        // An internal license skips the company-name check; otherwise an empty name shows an alert
        // and the popup stays open.
        if(!appSettings.IsInternalLicense && string.IsNullOrEmpty(appSettings.CompanyName))
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(
                    AppRes.AlertDialogPopup_Title_MissingInformations,
                    AppRes.AlertDialogPopup_Description_ComlpleteCompanyInformations);
        }
        else
        {
            // The popup is dismissed only after this awaited call finishes.
            await AutotestConformityVallatraOpViewModel.Instance.SentConformityDate(false);
            Dismiss();
        }
    }
    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
    }
}
