/*
 * Popup code-behind whose buttons forward to the AutotestConformityVallatraCrnViewModel singleton;
 * export first checks stored settings, then either alerts or exports and dismisses.
 */
using System;
using System.Linq;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraCrnViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraCrnViews.ConformityVallatraCrnPopups;

public partial class AssignVallatraCrnSerialNumberPopUp
{
    public AssignVallatraCrnSerialNumberPopUp()
    {
        InitializeComponent();
        // BindingContext is assigned only when this check passes; otherwise it is left unset.
        if (SensorsChecker.IsVallatraCrn())
        {
            BindingContext = AutotestConformityVallatraCrnViewModel.Instance;
        }
    }

    async void SaveSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        // Saving leaves the popup open; it is not dismissed here.
        await AutotestConformityVallatraCrnViewModel.Instance.SaveSerialNumber();
    }

    async void ExportExcelButton_Clicked(object sender, EventArgs e)
    {
        AppSettings settings = AppSettings.Select();
        // Non-internal licenses need a company name; when it is empty the alert shows and the
        // popup stays open.
        if (!settings.IsInternalLicense && string.IsNullOrEmpty(settings.CompanyName))
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.AlertDialogPopup_Title_MissingInformations, AppRes.AlertDialogPopup_Description_ComlpleteCompanyInformations);
        }
        else
        {
            await AutotestConformityVallatraCrnViewModel.Instance.SentConformityDate(false);
            // Runs only after the awaited export call returns.
            Dismiss();
        }
    }

    void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
    }
}
