/*
 * Label subclass whose constructor does nothing but load its XAML markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Labels
{
	public partial class DoseRateTableViewLabel : Label
	{
        public DoseRateTableViewLabel()
        {
            this.InitializeComponent();
        }
    }
}
