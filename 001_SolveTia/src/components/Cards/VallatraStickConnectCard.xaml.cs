/*
 * Syncfusion button whose constructor loads its layout from the paired XAML markup.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Cards;

public partial class VallatraStickConnectCard : SfButton
{
	public VallatraStickConnectCard()
	{
		InitializeComponent();
	}
}
