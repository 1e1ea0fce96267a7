/*
 * Title label control whose constructor only loads its markup-defined layout.
 */
namespace SolveTia.Components.Labels;

public partial class TitleTableViewLabel
{
    public TitleTableViewLabel()
    {
        InitializeComponent();
    }
}
