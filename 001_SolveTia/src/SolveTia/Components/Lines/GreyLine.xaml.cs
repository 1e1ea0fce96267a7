/*
 * BoxView subclass whose constructor only loads its XAML-defined markup.
 */
using Microsoft.Maui.Controls;

namespace SolveTia.Components.Lines
{
	public partial class GreyLine : BoxView
	{
		public GreyLine()
		{
			this.InitializeComponent();
        }
    }
}
