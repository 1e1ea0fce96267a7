/*
 * Code-behind for a button-based card; the constructor only loads its XAML layout.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Cards
{
    public partial class BabA7ConnectCard : SfButton
    {
        public BabA7ConnectCard()
        {
            InitializeComponent();
        }
    }
}
