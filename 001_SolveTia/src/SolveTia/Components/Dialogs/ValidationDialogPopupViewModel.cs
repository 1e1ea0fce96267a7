/*
 * Holds the title and description for the validation popup, and shows or dismisses the popupLayout
 * of ValidationDialogPopup.Instance. OpenPopup sets both texts before it calls Show. The view's
 * buttons call back into ClosePopupCancel or ClosePopupValid.
 */
using SolveTia.Resources.Strings;
using SolveTia.ViewModels;
using System.ComponentModel.DataAnnotations;

namespace SolveTia.Components.Dialogs;

public class ValidationDialogPopupViewModel : BaseViewModel
{
    /// <summary>
    /// The popup view uses this instance as its BindingContext, so values set on any other instance
    /// would not reach it.
    /// </summary>
    public static ValidationDialogPopupViewModel Instance { get; } = new ValidationDialogPopupViewModel();

    public string AlertTitle
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string AlertDescription
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public void OpenPopup(string title, string msg)
    {
        AlertTitle = title;
        AlertDescription = msg;

        ValidationDialogPopup.Instance.popupLayout.Show(false);
    }

    public void ClosePopupCancel()
    {
        ValidationDialogPopup.Instance.popupLayout.Dismiss();
    }

    public void ClosePopupValid()
    {
       ValidationDialogPopup.Instance.popupLayout.Dismiss();
    }
}
