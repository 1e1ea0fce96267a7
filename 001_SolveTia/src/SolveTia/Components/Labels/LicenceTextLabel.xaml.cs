/*
 * Label subclass whose constructor only loads its XAML-defined markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Labels
{
	public partial class LicenceTextLabel : Label
	{
		public LicenceTextLabel()
		{
			this.InitializeComponent();
        }
    }
}
