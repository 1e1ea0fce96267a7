/*
 * Code-behind for a connection popup that forwards each user event to one shared view model
 * singleton, which holds all popup state. The constructor binds the page to that singleton, so
 * typed values and validation live there, not in the page. Connecting can start from the connect
 * button or from completing the identifier, password or custom server entries.
 */
using System.ComponentModel;
using SolveTia.ViewModels.LicencesViewModels;

namespace SolveTia.Views.LicencesViews;

public partial class VallatraWebDashBoardPopUp
{
    /// <summary>
    /// Eagerly created single instance; any other instance binds to the same view model and shows
    /// the same state.
    /// </summary>
    public static readonly VallatraWebDashBoardPopUp Instance = new();
    
    public VallatraWebDashBoardPopUp()
    {
        InitializeComponent();
        BindingContext = VallatraWebDashBoardPopUpViewModel.Instance;
    }

    private async void ConnectToVallatraWeb(object sender, EventArgs e)
    {
        await VallatraWebDashBoardPopUpViewModel.Instance.ConnectToVallatraWeb();
    }

    private async void ForgetPassword(object sender, EventArgs e)
    {
        await VallatraWebDashBoardPopUpViewModel.Instance.ForgetPassword();
    }

    private void DisconnectVallatraWeb_Clicked(object sender, EventArgs e)
    {
        VallatraWebDashBoardPopUpViewModel.Instance.DisconnectVallatraWeb();
    }

    /// <summary>
    /// Clearing the view model on closing matters because the singleton would otherwise keep the
    /// entered values into the next opening.
    /// </summary>
    private void PopupLayoutOnClosing(object sender, CancelEventArgs cancelEventArgs)
    {
        VallatraWebDashBoardPopUpViewModel.Instance.ResetValues();
    }

    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        MainPage.GetInstance().CloseConnectionPopUp();
    }

    private async void Identifiant_OnCompleted(object sender, EventArgs e)
    {
        await VallatraWebDashBoardPopUpViewModel.Instance.ConnectToVallatraWeb();
    }

    private async void PasswordEntry_Completed(object sender, EventArgs e)
    {
        await VallatraWebDashBoardPopUpViewModel.Instance.ConnectToVallatraWeb();
    }

    private void Id_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        VallatraWebDashBoardPopUpViewModel.Instance.VerifyIdentifiant();
    }

    private void PasswordEntry_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        VallatraWebDashBoardPopUpViewModel.Instance.VerifyPassword();
    }

    private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        var selectedIndex = picker.SelectedIndex;
        // Picker reports -1 when nothing is selected, so the handler does not pass that index on.
        if (selectedIndex != -1)
        {
            VallatraWebDashBoardPopUpViewModel.Instance.ActivateConnectionButton(selectedIndex);
        }
    }

    private async void PersonalizedServer_Completed(object sender, EventArgs e)
    {
        await VallatraWebDashBoardPopUpViewModel.Instance.ConnectToVallatraWeb();
    }

    private void InputView_OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        // Any text change here passes the fixed index 5 to the same method the picker uses, rather
        // than a picker selection.
        VallatraWebDashBoardPopUpViewModel.Instance.ActivateConnectionButton(5);
    }
}
