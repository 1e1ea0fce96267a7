/*
 * Standard MAUI Button whose styling is supplied by its XAML, loaded on construction.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Buttons;

public partial class NormalBlueButton : Button
{
    public NormalBlueButton()
    {
        InitializeComponent();
    }
}
