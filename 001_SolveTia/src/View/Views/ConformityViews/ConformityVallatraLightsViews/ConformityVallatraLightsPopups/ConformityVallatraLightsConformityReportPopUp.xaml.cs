/*
 * Popup code-behind that binds to the shared AutotestConformityVallatraLightsViewModel instance,
 * passes serial-number clicks to it, and clears its measures on close.
 */
using Microsoft.Maui.Controls.Xaml;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.Views.ConformityViews.ConformityVallatraLightsViews.ConformityVallatraLightsPopups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConformityVallatraLightsConformityReportPopUp
{
    public ConformityVallatraLightsConformityReportPopUp()
    {
        InitializeComponent();
        // Uses the singleton Instance rather than a new view model, so the popup shows the same
        // state as other users of Instance.
        BindingContext = AutotestConformityVallatraLightsViewModel.Instance;
    }

    private void AssignSerialNumberButton_Clicked(object sender, EventArgs e)
    {
        AutotestConformityVallatraLightsViewModel.Instance.AddSerialNumberButtonClicked();
    }

    public void CloseButton_OnClicked(object sender, EventArgs e)
    {
        Dismiss();
        // Runs after Dismiss and empties the shared MeasuresList, which every view bound to
        // Instance sees.
        AutotestConformityVallatraLightsViewModel.Instance.MeasuresList.Clear();
    }
}
