/*
 * Screen view that binds to a shared view model only when the sensor check passes, and wires its
 * buttons to disconnect, show the checklist popup and refresh the report's error message.
 */
using SolveTia.Resources.Strings;
using SolveTia.Views.ConformityViews.ConformityVallatraOpViews.ConformityVallatraOpPopups;

namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews;

public partial class AutotestConformityVallatraOpView : ContentView
{
    public static readonly AutotestConformityVallatraOpView Instance = new AutotestConformityVallatraOpView();

    public AutotestConformityVallatraOpView()
    {
        InitializeComponent();
        // When the check fails, no binding context is assigned here, so the view keeps whatever
        // context it inherits.
        if (Utils.Helpers.SensorsChecker.IsVallatraOp())
        {
            BindingContext = ViewModels.ConformityViewModels.ConformityVallatraOpViewModels
                .AutotestConformityVallatraOpViewModel.Instance;
        }
    }

    public async void Disconnect_Clicked (object sender, EventArgs e)
    {
        await Appli.Disconnection.Disconnect();
    }
    
    private void OpenCheckList(object sender, EventArgs e)
    {
        PopupLayoutCheckList.Show();
    }

    private void EditConformityReport(object sender, EventArgs e)
    {
        // Goes to the singleton view model directly rather than through BindingContext, so this
        // runs even when the sensor check skipped binding.
        ViewModels.ConformityViewModels.ConformityVallatraOpViewModels.AutotestConformityVallatraOpViewModel.Instance.UpdateErrorMessage();
    }
}
