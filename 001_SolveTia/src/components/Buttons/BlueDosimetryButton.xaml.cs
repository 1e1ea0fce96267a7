/*
 * Plain MAUI Button whose look is loaded from its XAML markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Buttons;

public partial class BlueDosimetryButton : Button
{
    public BlueDosimetryButton()
    {
        InitializeComponent();
    }
}
