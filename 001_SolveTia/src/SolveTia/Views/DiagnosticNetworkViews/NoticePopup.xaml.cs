/*
 * Popup code-behind bound to the shared NoticePopupViewModel singleton: its close button dismisses
 * the popup, and its download button has that view model save a file.
 */
using SolveTia.Resources;
using SolveTia.ViewModels.DiagnosticNetworkViewModels;

namespace SolveTia.Views.DiagnosticNetworkViews;

public partial class NoticePopup
{
	public static NoticePopup Instance { get; } = new();

	public NoticePopup()
	{
		InitializeComponent();

		BindingContext = NoticePopupViewModel.Instance;
	}

    private void CloseButton_OnClicked(object? sender, EventArgs e)
    {
        Dismiss();
    }

    private void DownloadButton_Clicked(object? sender, EventArgs e)
    {
       NoticePopupViewModel.Instance.SaveFile();
    }
}
