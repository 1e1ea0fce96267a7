using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Inputs;
using Syncfusion.XlsIO;
using SolveTia.Appli;
using SolveTia.Components.Dialogs;
using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityRadNextGenViewModels;

namespace SolveTia.Views.ConformityViews.ConformityRadNextGenViews.ConformityRadNextGenPopups;

/// <summary>
/// Popup class to assign the serial number of a RadNextGen
/// </summary>
public partial class AssignRadNextGenSerialNumberPopUp : SfPopup
{
    /// <summary>
    /// Instance de la classe pour création unique
    /// </summary>
    public static AssignRadNextGenSerialNumberPopUp Instance { get; set; } = new AssignRadNextGenSerialNumberPopUp();

    /// <summary>
    /// Constructor of the Popup.
    /// </summary>
    public AssignRadNextGenSerialNumberPopUp()
    {
        InitializeComponent();
        // Every instance, including the ones made when closing, binds to the same shared view
        // model.
        BindingContext = AutotestConformityRadNextGenViewModel.Instance;
    }
    
    /// <summary>
    /// Detects if the save serial number button has been pressed and tries to save the serial number.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void SaveSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        await AutotestConformityRadNextGenViewModel.Instance.SaveSerialNumber();
    }

    /// <summary>
    /// Detects if the button generate report has been pressed and sends the conformity date after two verifications.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void ExportButton_Clicked(object sender, EventArgs e)
    {
        var setup = AppSettings.Select();

        // Internal licenses skip the company check; any other license needs a non-null, non-empty
        // company name before exporting.
        if (!setup.IsInternalLicense && string.IsNullOrEmpty(setup.CompanyName))
        {
            // Nothing is sent here and this popup stays open, so the user can export again after
            // filling in the company details.
            AlertDialogPopupViewModel.Instance.OpenPopup(AppRes.AlertDialogPopup_Title_MissingInformations, AppRes.AlertDialogPopup_Description_ComlpleteCompanyInformations);
        }
        else
        {
            await AutotestConformityRadNextGenViewModel.Instance.SentConformityDate(false);
            // Dismiss runs only after the send has been awaited.
            Dismiss();
        }

    }

    /// <summary>
    /// Open the popup.
    /// </summary>
    public void OpenPopUp()
    {
        Show();
    }

    /// <summary>
    /// Close the popup.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
        // Closing with this button also swaps the shared Instance for a new popup, so later
        // callers of Instance get a new popup rather than this dismissed one.
        Instance = new AssignRadNextGenSerialNumberPopUp();
    }
}
