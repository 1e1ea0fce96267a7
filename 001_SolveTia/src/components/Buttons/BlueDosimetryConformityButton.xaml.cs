/*
 * Button that loads its XAML, then binds to the conformity view model singleton matching the
 * detected sensor type.
 */
using Microsoft.Maui.Controls;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;

namespace SolveTia.Components.Buttons;

public partial class BlueDosimetryConformityButton : Button
{
    public BlueDosimetryConformityButton()
    {
        InitializeComponent();

        if (SensorsChecker.IsVallatraOp())
        {
            BindingContext = DosimetryConformityVallatraOpViewModel.Instance;
        }
        // Not an else-if: if both checks pass, the box view model replaces the op one.
        if (SensorsChecker.IsVallatraBox())
        {
            BindingContext = DosimetryConformityVallatraBoxViewModel.Instance;
        }
    }
}
