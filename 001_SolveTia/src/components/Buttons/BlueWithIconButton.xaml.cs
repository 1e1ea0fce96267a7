/*
 * Syncfusion SfButton subclass whose styling and content come from its XAML.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Buttons;

public partial class BlueWithIconButton : SfButton
{
    public BlueWithIconButton()
    {
        InitializeComponent();
    }
}
