/*
 * Label subclass whose constructor only loads its XAML-defined markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Labels
{
	public partial class DatasTextCardLabel : Label
	{
        public DatasTextCardLabel()
        {
            this.InitializeComponent();
        }
    }
}
