/*
 * Code-behind for a card view whose XAML is compiled ahead of time; the constructor only loads
 * that markup.
 */
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Cards;

namespace SolveTia.Components.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassicCard : SfCardView
    {
        public ClassicCard()
        {
            InitializeComponent();
        }
    }
}
