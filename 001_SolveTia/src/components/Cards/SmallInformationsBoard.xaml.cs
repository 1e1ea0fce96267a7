/*
 * Syncfusion card view whose constructor builds its content from the paired XAML markup.
 */
using Syncfusion.Maui.Cards;

namespace SolveTia.Components.Cards;

public partial class SmallInformationsBoardCard : SfCardView
{
	public SmallInformationsBoardCard()
	{
		InitializeComponent();
	}
}
