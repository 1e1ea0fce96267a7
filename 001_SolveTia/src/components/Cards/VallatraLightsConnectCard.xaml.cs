/*
 * Syncfusion button whose constructor loads its look from the paired XAML markup.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Cards;

public partial class VallatraLightsConnectCard : SfButton
{
	public VallatraLightsConnectCard()
	{
		InitializeComponent();
	}
}
