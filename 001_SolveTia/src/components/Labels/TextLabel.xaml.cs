/*
 * A plain label whose appearance is defined entirely by its loaded XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace SolveTia.Components.Labels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TextLabel : Label
{
	public TextLabel()
	{
		InitializeComponent();
	}
}
