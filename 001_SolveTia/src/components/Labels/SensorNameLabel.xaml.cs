/*
 * Defines a Label subclass; InitializeComponent applies the markup from its XAML file.
 */
namespace SolveTia.Components.Labels;

public partial class SensorNameLabel : Label
{
	public SensorNameLabel()
	{
		InitializeComponent();
    }
}
