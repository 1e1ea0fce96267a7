/*
 * Plain button whose bindings all resolve against one shared view model instance.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.Components.Buttons;

public partial class BlueConformityMeasureButton : Button
{
    public BlueConformityMeasureButton()
    {
        InitializeComponent();
        // Every such button gets the same static instance.
        BindingContext = CountingMeasureConformityVallatraLightsViewModel.Instance;
    }
}
