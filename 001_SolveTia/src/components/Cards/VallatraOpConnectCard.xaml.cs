/*
 * Syncfusion button whose appearance and content come from its paired XAML, loaded in the
 * constructor.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Cards;

public partial class VallatraOpConnectCard : SfButton
{
	public VallatraOpConnectCard()
	{
		InitializeComponent();
	}
}
