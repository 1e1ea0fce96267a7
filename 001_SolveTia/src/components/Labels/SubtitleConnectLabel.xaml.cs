/*
 * A label whose look comes only from its XAML markup, which the constructor loads.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace SolveTia.Components.Labels;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SubtitleConnectLabel : Label
{
	public SubtitleConnectLabel()
	{
		InitializeComponent();
    }
}
