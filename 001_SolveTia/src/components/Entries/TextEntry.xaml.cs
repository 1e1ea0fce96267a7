/*
 * An Entry subclass that only loads its companion XAML markup.
 */
namespace SolveTia.Components.Entries
{
    public partial class TextEntry : Entry
    {
        public TextEntry()
        {
            InitializeComponent();
        }
    }
}
