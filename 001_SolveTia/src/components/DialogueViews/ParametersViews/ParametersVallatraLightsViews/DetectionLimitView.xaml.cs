/*
 * Code-behind that binds the shared view model only for Vallatra Lights and relays the send button
 * to it.
 */
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;

public partial class DetectionLimitView : ContentView
{
    public DetectionLimitView()
    {
        InitializeComponent();
        if (SensorsChecker.IsVallatraLights()) BindingContext = DetectionLimitViewModel.Instance;
    }

    private void ButtonSendDetectionLimit_Clicked(object sender, EventArgs e)
    {
        // Uses the singleton directly, so it runs even if BindingContext stayed unset.
        DetectionLimitViewModel.Instance.SendDetectionLimit();
    }
}
