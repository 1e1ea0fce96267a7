/*
 * Syncfusion button whose appearance is set entirely by its paired XAML markup.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Buttons;

public partial class DarkButton : SfButton
{
    public DarkButton()
    {
        InitializeComponent();
    }
}
