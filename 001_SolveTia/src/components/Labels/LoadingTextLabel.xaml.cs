/*
 * Defines a Label subclass whose constructor applies its companion XAML markup.
 */
namespace SolveTia.Components.Labels;

public partial class LoadingTextLabel : Label
{
    public LoadingTextLabel()
    {
        InitializeComponent();
    }
}
