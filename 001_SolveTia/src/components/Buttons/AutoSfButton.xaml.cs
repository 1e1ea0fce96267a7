/*
 * Syncfusion button that only loads its own XAML markup when constructed.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Buttons;

public partial class AutoSfButton : SfButton
{
    public AutoSfButton()
    {
        InitializeComponent();
    }
}
