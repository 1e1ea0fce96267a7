/*
 * Defines a Label subclass whose constructor applies the matching XAML markup.
 */
namespace SolveTia.Components.Labels;

public partial class SmallTextCardLabel : Label
{
    public SmallTextCardLabel()
    {
        InitializeComponent();
    }
}
