/*
 * Label control whose constructor only loads its markup-defined layout.
 */
namespace SolveTia.Components.Labels;

public partial class TitleConnectLabel
{
    public TitleConnectLabel()
    {
        InitializeComponent();
    }
}
