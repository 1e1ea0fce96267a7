/*
 * Code-behind for a view bound to a shared singleton view model. It caps a duration numeric entry
 * by the selected unit and forwards the send actions and the NTP text to that view model. Unit
 * index 0 allows up to 900 and index 1 up to 15. The entry's value-change handler and the picker's
 * property-change handler apply the same cap.
 */
namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;

using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraBoxViewModels;
using Syncfusion.Maui.Inputs;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdditionalOptionsConnectivityVallatraBoxView : ContentView
{
    public AdditionalOptionsConnectivityVallatraBoxView()
    {
        InitializeComponent();
        // Binding to the shared Instance means every copy of this view reads and edits the same
        // state.
        this.BindingContext = AdditionalOptionsConnectivityVallatraBoxViewModel.Instance;
        // Selecting index 0 at construction applies the 900 cap before any input.
        UnitsPicker.SelectedIndex = 0;
    }

    private void DurationNumericTextBox_ValueChanged(object sender, NumericEntryValueChangedEventArgs numericEntryValueChangedEventArgs)
    {
        var numericTextBox = (SfNumericEntry)sender;

        // With no unit selected (-1), index 0 is forced, so the 900 cap below applies.
        if (UnitsPicker.SelectedIndex == -1)
        {
            UnitsPicker.SelectedIndex = 0;
        }

        if (UnitsPicker.SelectedIndex == 0)
        {
            numericTextBox.Maximum = 900;
        }

        if (UnitsPicker.SelectedIndex == 1)
        {
            numericTextBox.Maximum = 15;
        }
    }

    /// <summary>
    /// This runs for every picker property change, not only SelectedIndex, so the cap is reapplied
    /// each time.
    /// </summary>
    private void UnitPicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var numericTextBox = (Picker)sender;

        if (numericTextBox.SelectedIndex == 0)
        {
            DurationNumericTextBox.Maximum = 900;
        }

        if (numericTextBox.SelectedIndex == 1)
        {
            DurationNumericTextBox.Maximum = 15;
        }
    }

    private async void Send_RestitutionsDatasTime(object sender, EventArgs e)
    {
        await AdditionalOptionsConnectivityVallatraBoxViewModel.Instance.SentRestitutionsDatas();
    }

    /// <summary>
    /// Pressing Enter sends the NTP value just as the send handler does.
    /// </summary>
    private void InputView_Completed(object sender, EventArgs e)
    {
        this.Send_OptionnalNTP(sender, e);
    }

    private async void Send_OptionnalNTP(object sender, EventArgs e)
    {
        await AdditionalOptionsConnectivityVallatraBoxViewModel.Instance.SentNtp();
    }

    private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        AdditionalOptionsConnectivityVallatraBoxViewModel.Instance.NtpValue = e.NewTextValue; // TextChanged précède la mise à jour de la liaison
        // Runs after NtpValue is set, so the button state is judged on the new text.
        AdditionalOptionsConnectivityVallatraBoxViewModel.Instance.ActivateButtonNtpSend();
    }
}
