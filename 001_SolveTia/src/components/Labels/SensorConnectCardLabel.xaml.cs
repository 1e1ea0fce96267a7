/*
 * Defines a Label subclass that loads its paired XAML definition when constructed.
 */
namespace SolveTia.Components.Labels;

public partial class SensorConnectCardLabel : Label
{
    public SensorConnectCardLabel()
    {
        InitializeComponent();
    }
}
