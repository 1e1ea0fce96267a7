/*
 * Syncfusion SfButton whose properties are all declared in the matching XAML file.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Buttons;

public partial class DisconnectButton : SfButton
{
    public DisconnectButton()
    {
        InitializeComponent();
    }
}
