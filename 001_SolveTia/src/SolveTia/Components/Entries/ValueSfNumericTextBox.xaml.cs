/*
 * A numeric entry whose content comes from its XAML, with no added behaviour.
 */
using Syncfusion.Maui.Inputs;

namespace SolveTia.Components.Entries;

public partial class ValueSfNumericTextBox : SfNumericEntry
{
    public ValueSfNumericTextBox()
    {
        InitializeComponent();
    }
}
