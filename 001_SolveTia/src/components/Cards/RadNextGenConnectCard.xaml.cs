/*
 * Code-behind for a button-based card; the constructor only loads its XAML-defined layout.
 */
using Syncfusion.Maui.Buttons;

namespace SolveTia.Components.Cards
{
    public partial class RadNextGenConnectCard : SfButton
    {
        public RadNextGenConnectCard()
        {
            InitializeComponent();
        }
    }
}
