/*
 * Static shared instances of the popup and its view model drive an alert: OpenPopup puts title and
 * message on the model, which the popup uses as its binding context, then shows the popup; the
 * close button dismisses it through the same model.
 */
using SolveTia.Resources.Strings;
using Syncfusion.Maui.Popup;
using SolveTia.ViewModels;

namespace SolveTia.Components.Dialogs;

public partial class AlertDialogPopup : SfPopup
{
	public static AlertDialogPopup Instance { get; } = new AlertDialogPopup();
	
	public AlertDialogPopup()
	{
		// The shared model is assigned before InitializeComponent, so bindings created from the
		// markup already point at it.
		this.BindingContext = AlertDialogPopupViewModel.Instance;
        InitializeComponent();
    }

    private void CloseButton_Clicked(object sender, EventArgs e)
    {
        AlertDialogPopupViewModel.Instance.ClosePopup();
    }
}

public class AlertDialogPopupViewModel : BaseViewModel
{
	public string AlertTitle { get => GetValue<string>(); set => SetValue(value); }

    public string AlertDescription { get => GetValue<string>(); set => SetValue(value); }

    public static AlertDialogPopupViewModel Instance { get; } = new AlertDialogPopupViewModel();

    public void OpenPopup(string title, string msg)
	{
		// Both values are set before Show, so the popup opens with the new alert text.
		AlertTitle = title;
		AlertDescription = msg;

        AlertDialogPopup.Instance.Show();
    }

	public void ClosePopup()
	{
		AlertDialogPopup.Instance.Dismiss();
	}
}
