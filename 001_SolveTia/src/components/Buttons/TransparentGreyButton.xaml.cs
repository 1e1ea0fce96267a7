/*
 * Code-behind for a Button subclass; it only loads its XAML through InitializeComponent.
 */
namespace SolveTia.Components.Buttons;

public partial class TransparentGreyButton : Button
{
	public TransparentGreyButton()
	{
		InitializeComponent();
	}
}
