/*
 * Code-behind for a view bound to the NTP options view model: each text edit copies the new value
 * into that view model and re-evaluates the send button, and finishing input starts the
 * asynchronous NTP send.
 */
using SolveTia.Components.Labels;
using SolveTia.Components.Lines;
using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;

public partial class AdditionalOptionsConnectivityVallatraOpView : ContentView
{
    public AdditionalOptionsConnectivityVallatraOpView()
    {
        InitializeComponent();
        BindingContext = AdditionalOptionsConnectivityVallatraOpViewModel.Instance;
    }

    private void InputView_Completed(object sender, EventArgs e)
    {
        Send_OptionnalNTP(sender, e);
    }

    /// <summary>
    /// Being async void, its caller does not wait for the send, and an exception from SentNtp is
    /// raised on the UI synchronization context instead of being returned.
    /// </summary>
    private async void Send_OptionnalNTP(object sender, EventArgs e)
    {
        await AdditionalOptionsConnectivityVallatraOpViewModel.Instance.SentNtp();
    }

    private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        AdditionalOptionsConnectivityVallatraOpViewModel.Instance.NtpValue = e.NewTextValue; // TextChanged précède la mise à jour de la liaison
        // Runs after the assignment so the button state is computed from the new text.
        AdditionalOptionsConnectivityVallatraOpViewModel.Instance.ActivateButtonNtpSend();
    }
}
