/*
 * Sets up the single validation popup view with ValidationDialogPopupViewModel.Instance as its
 * BindingContext. Its close and validate buttons both pass control back to that view model, which
 * dismisses the popup.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using SolveTia.Resources.Strings;

namespace SolveTia.Components.Dialogs;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ValidationDialogPopup : ContentView
{
    public static ValidationDialogPopup Instance { get; } = new ValidationDialogPopup();

    public ValidationDialogPopup()
    {
        BindingContext = ValidationDialogPopupViewModel.Instance;

        this.InitializeComponent();
    }

    /// <summary>
    /// Neither handler touches popupLayout directly; the view model does the dismissing.
    /// </summary>
    private void CloseButton_Clicked(object sender, EventArgs e)
    {
        ValidationDialogPopupViewModel.Instance.ClosePopupCancel();
    }

    private void ValidateButton_Clicked(object sender, EventArgs e)
    {
        ValidationDialogPopupViewModel.Instance.ClosePopupValid();
    }
}
