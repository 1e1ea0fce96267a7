/*
 * Code-behind for an SfButton whose markup is compiled at build time.
 */
using Syncfusion.Maui.Buttons;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace SolveTia.Components.Cards;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class VallatraBoxConnectCard : SfButton
{
	public VallatraBoxConnectCard()
	{
		// Applies the XAML-declared properties and children to this button instance.
		InitializeComponent();
	}
}
