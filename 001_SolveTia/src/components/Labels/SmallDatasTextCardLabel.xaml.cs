/*
 * Defines a Label subclass built from its XAML partial during construction.
 */
namespace SolveTia.Components.Labels;

public partial class SmallDatasTextCardLabel : Label
{
	public SmallDatasTextCardLabel()
	{
		InitializeComponent();
    }
}
