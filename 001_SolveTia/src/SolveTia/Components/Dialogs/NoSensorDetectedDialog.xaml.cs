/*
 * Holds the dialog's title, first instruction and driver-point flag in one shared view model, and
 * shows or dismisses the popupLayout of NoSensorDetectedDialog.Instance. OpenPopup sets all three
 * values before it calls Show.
 */
using CommunityToolkit.Maui.Views;
using SolveTia.ViewModels;

namespace SolveTia.Components.Dialogs;

public class NoSensorDetectedDialogViewModel : BaseViewModel
{
    /// <summary>
    /// There is one shared instance, and both OpenPopup and ClosePopup act on the one
    /// NoSensorDetectedDialog.Instance.
    /// </summary>
    public static NoSensorDetectedDialogViewModel Instance { get; } = new NoSensorDetectedDialogViewModel();

    public string Title
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string FirstInstruction
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool IsVisibleDriverPoint
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// isUsbAndDriver defaults to false, so the driver point is hidden unless a caller asks for it.
    /// Each call overwrites all three values, so nothing from an earlier opening carries over.
    /// </summary>
    public void OpenPopup(string title, string instruction, bool isUsbAndDriver = false)
    {
        Title = title;
        FirstInstruction = instruction;
        IsVisibleDriverPoint = isUsbAndDriver;

        NoSensorDetectedDialog.Instance.popupLayout.Show(false);
    }

    public void ClosePopup()
    {
        NoSensorDetectedDialog.Instance.popupLayout.Dismiss();
    }
}
