/*
 * Code-behind for a Wi-Fi channel picker that works through the shared WifiChannelViewModel
 * singleton. Choosing an item in the Syncfusion combo box stores the channel on that singleton,
 * and the send button then calls its SendWifiChannel.
 */
using SolveTia.Utils.Helpers;
using Syncfusion.Maui.Inputs;
using SolveTia.Components.Cards;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using SolveTia.Components.Labels;
using SolveTia.Components.Buttons;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;

public partial class WifiChannelView : ContentView
{
    public WifiChannelView()
    {
        InitializeComponent();
        // When this check fails, the BindingContext is never set, so XAML bindings have no source,
        // but both handlers still use the singleton directly.
        if (SensorsChecker.IsVallatraLights())
        {
            this.BindingContext = WifiChannelViewModel.Instance;
        }
    }

    private async void OnButtonSendWifiChannelClicked(object sender, EventArgs e)
    {
        await WifiChannelViewModel.Instance.SendWifiChannel();
    }

    private void OnSelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
    {
        // Vérifier si l'émetteur est un SfComboBox
        if (sender is SfComboBox comboBox && comboBox.SelectedValue is not null)
        {
            // The unboxing cast needs SelectedValue to be a boxed ushort, otherwise it throws
            // InvalidCastException. A null selection, such as a cleared box, is skipped and leaves
            // the previous channel in place.
            WifiChannelViewModel.Instance.ChannelWifiSelected = (ushort)comboBox.SelectedValue;
        }        
    }

}
