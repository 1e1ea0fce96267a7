/*
 * Code-behind for the VallatraCRN additional options. It binds the view to the options view model
 * singleton, caps the duration entry according to the chosen unit, and passes the data-restitution
 * and NTP send events on to that view model.
 */
namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;

using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraCrnViewModels;
using Syncfusion.Maui.Inputs;

public partial class AdditionalOptionsConnectivityVallatraCrnView : ContentView
{
    public AdditionalOptionsConnectivityVallatraCrnView()
    {
        InitializeComponent();
        this.BindingContext = AdditionalOptionsConnectivityVallatraCrnViewModel.Instance;
        // Starting on the first unit gives SetMaximumDuration a known index.
        UnitsPicker.SelectedIndex = 0;
    }

    // Limite la durée selon l'unité choisie (la période est envoyée en secondes sur 16 bits)
    private void DurationNumericTextBox_ValueChanged(object sender, NumericEntryValueChangedEventArgs numericEntryValueChangedEventArgs)
    {
        // If no unit is selected (index -1), the first unit is selected before the cap is applied.
        if (UnitsPicker.SelectedIndex == -1)
        {
            UnitsPicker.SelectedIndex = 0;
        }

        SetMaximumDuration();
    }

    private void UnitPicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        SetMaximumDuration();
    }

    private void SetMaximumDuration()
    {
        if (UnitsPicker.SelectedIndex == 0)
        {
            // Index 0 caps the duration at 900 and index 1 at 15. Any other index keeps the
            // previous maximum.
            DurationNumericTextBox.Maximum = 900;
        }

        if (UnitsPicker.SelectedIndex == 1)
        {
            DurationNumericTextBox.Maximum = 15;
        }
    }

    private async void Send_RestitutionsDatasTime(object sender, EventArgs e)
    {
        await AdditionalOptionsConnectivityVallatraCrnViewModel.Instance.SentRestitutionsDatas();
    }

    private void InputView_Completed(object sender, EventArgs e)
    {
        // Completing the entry sends the NTP value, just as the send button does.
        this.Send_OptionnalNTP(sender, e);
    }

    private async void Send_OptionnalNTP(object sender, EventArgs e)
    {
        await AdditionalOptionsConnectivityVallatraCrnViewModel.Instance.SentNtp();
    }

    private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        AdditionalOptionsConnectivityVallatraCrnViewModel.Instance.NtpValue = e.NewTextValue; // TextChanged précède la mise à jour de la liaison
        // The view model re-evaluates the NTP send button against the text just stored.
        AdditionalOptionsConnectivityVallatraCrnViewModel.Instance.ActivateButtonNtpSend();
    }
}
