/*
 * Holds one shared popup for saving and exporting a box serial number, with its buttons forwarding
 * to the shared conformity view model, which is its binding context when the sensor check passes.
 * Closing dismisses it and clears the stored instance.
 */
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using Syncfusion.Maui.Popup;

namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews.ConformityVallatraBoxPopups;

public partial class AssignVallatraBoxSerialNumberPopUp : SfPopup
{
    private static AssignVallatraBoxSerialNumberPopUp _instance = new AssignVallatraBoxSerialNumberPopUp();

    public static AssignVallatraBoxSerialNumberPopUp Instance
    {
        // When the stored instance is null, as after closing, each read builds a new popup that is
        // not stored back.
        get { return _instance ?? new AssignVallatraBoxSerialNumberPopUp(); }
    }

    public AssignVallatraBoxSerialNumberPopUp()
    {      
        InitializeComponent(); //permet de charger le xaml
        // If this check fails, no binding context is assigned here.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = AutotestConformityVallatraBoxViewModel.Instance; //recup
        }
    }

    /// <summary>
    /// Save new serial number.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void SaveSerialNumberButton_Clicked(object? sender, EventArgs e)
    {
        await AutotestConformityVallatraBoxViewModel.Instance.SaveSerialNumber();
    }

    /// <summary>
    /// Export serial number to tye companyName export excel.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void ExportExcelButton_Clicked(object? sender, EventArgs e)
    {
        AppSettings settings = AppSettings.Select();
        // Export needs an internal license or a non-empty company name; otherwise an alert opens
        // and this popup stays shown.
        if(!settings.IsInternalLicense && string.IsNullOrEmpty(settings.CompanyName))
        {
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.AlertDialogPopup_Title_MissingInformations, AppRes.AlertDialogPopup_Description_ComlpleteCompanyInformations);
        }
        else
        {
            await AutotestConformityVallatraBoxViewModel.Instance.SentConformityDate(false);
            // Dismissed only after the awaited export returns.
            Dismiss();
        }   
    }

    public void OpenPopUp()
    {
        Show(false);
    }

    public void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
        // Cleared so later Instance reads build fresh popups.
        _instance = null;
    }
}
