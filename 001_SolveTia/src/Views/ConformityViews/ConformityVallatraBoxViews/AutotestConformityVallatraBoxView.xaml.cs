/*
 * Hosts button handlers that call into shared singletons: editing opens the view model's measure
 * popup, the checklist button shows a popup, and disconnect awaits the app-wide disconnection.
 */
namespace SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class AutotestConformityVallatraBoxView : global::Microsoft.Maui.Controls.ContentView
{
    public static AutotestConformityVallatraBoxView Instance { get; } = new AutotestConformityVallatraBoxView();
    public AutotestConformityVallatraBoxView()
	{
	    InitializeComponent();
        // The view model is bound only when the sensor check passes; otherwise the binding context
        // is left as it is.
        if (global::SolveTia.Utils.Helpers.SensorsChecker.IsVallatraBox())
            BindingContext = global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.AutotestConformityVallatraBoxViewModel.Instance;
    }
    private void EditConformityReport(object sender, System.EventArgs e)
    {
        global::SolveTia.ViewModels.ConformityViewModels.ConformityVallatraBoxViewModels.AutotestConformityVallatraBoxViewModel.Instance.ShowMeasurePopup();
    }
    /// <summary>
    /// This is async void, as event handlers require; an exception from Disconnect is not caught
    /// here.
    /// </summary>
    private async void Disconnect_Clicked(object sender, System.EventArgs e)
    {
        await Appli.Disconnection.Disconnect();
    }

    private void OpenCheckList(object sender, System.EventArgs e)
    {
        ConformityVallatraBoxPopups.CheckListConformityVallatraBoxPopUp.Instance.Show(false);
    }
}
