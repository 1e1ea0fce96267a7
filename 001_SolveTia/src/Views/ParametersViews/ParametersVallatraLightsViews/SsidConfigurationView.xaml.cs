using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Components.Labels;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;
using System.ComponentModel;
using Syncfusion.Maui.Inputs;
using System;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews
{
    public partial class SsidConfigurationView : ContentView
    {
        public SsidConfigurationView()
        {
            InitializeComponent();

            // The view model is bound only when the sensor check passes; otherwise this view keeps
            // whatever binding context it already has.
            if (SensorsChecker.IsVallatraLights())
            {
                BindingContext = SsidConfigurationViewModel.Instance;
            }
        }

        private async void OnButtonSendSsidClicked(object sender, EventArgs e)
        {
            await SsidConfigurationViewModel.Instance.SendSsidAsync();
        }

        /// <summary>
        /// Finishing entry in the combo box sends the SSID the same way the send button does.
        /// </summary>
        private async void OnSsidComboBoxCompleted(object sender, EventArgs e)
        {
            await SsidConfigurationViewModel.Instance.SendSsidAsync();
        }

        /// <summary>
        /// This runs for every property change on the combo box, not only for Text, because the
        /// property name is never checked.
        /// </summary>
        private void OnSsidComboBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is SfComboBox comboBox)
            {
                // Only the last character is removed, so an 11-character entry becomes 10
                // characters.
                if (!string.IsNullOrEmpty(comboBox.Text) && comboBox.Text.Length > 10)
                {
                    comboBox.Text = comboBox.Text.Remove(comboBox.Text.Length - 1);
                }

                // The view model's SSID is overwritten with the current text, which may be null or
                // empty.
                SsidConfigurationViewModel.Instance.SsidValue = comboBox.Text;
            }
        }
    }
}
