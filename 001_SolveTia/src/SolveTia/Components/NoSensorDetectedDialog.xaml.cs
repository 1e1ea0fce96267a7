using Microsoft.Maui.Controls;
using System;
namespace SolveTia.Components.Dialogs;
public partial class NoSensorDetectedDialog : ContentView
{

#if ANDROID
public static NoSensorDetectedDialog Instance { get; } = new NoSensorDetectedDialog();
#else
public static NoSensorDetectedDialog Instance { get; } = new NoSensorDetectedDialog();
#endif
    public NoSensorDetectedDialog()
    {
        BindingContext = NoSensorDetectedDialogViewModel.Instance;
        InitializeComponent();
    }

    private void CloseButton_Clicked(object? sender, EventArgs e)
    {
        NoSensorDetectedDialogViewModel.Instance.ClosePopup();
    }
}
