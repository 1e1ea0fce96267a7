/*
 * Shows stick sensor settings only when a Vallatra stick is detected, binding to a shared view
 * model, and lets the user disconnect the USB stick.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Components.Labels;
using SolveTia.Resources.Strings;
using SolveTia.Sensors.Stick;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraStickViewModels;
using SolveTia.Views.ParametersViews;
using Syncfusion.Maui.Barcode;

namespace SolveTia.Views.ParametersViews.ParametersVallatraStickViews;

public partial class SensorGlobalViewSticks : ContentView
{
	public SensorGlobalViewSticks()
    {
        // When the check fails, neither the binding nor the XAML layout is set up, so the view
        // stays empty.
        if (SensorsChecker.IsVallatraStick()){
            BindingContext = SensorGlobalSticksViewModel.Instance;
            InitializeComponent();
        }
    }

    public async void Disconnect_Clicked(object sender, EventArgs e)
    {
        // Awaits the disconnect on the shared stick model; this handler changes no view state
        // itself.
        await SolveTia.Sensors.Stick.StickModel.Instance.UsbStick.DisconnectStick();
    }
}
