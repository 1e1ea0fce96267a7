// Stand-in for Microsoft.UI.Xaml.Controls.ContentDialog (WinUI 3): shown through the headless host as an alert with its close button;
// Microsoft.UI.Xaml.Window / UIElement / XamlRoot only as the types a dialog's XamlRoot is taken from.
using Microsoft.Maui.Controls.Headless;

namespace Microsoft.UI.Xaml
{
    public sealed class XamlRoot { }

    public class UIElement
    {
        public XamlRoot XamlRoot { get; set; }
    }

    public class Window
    {
        public UIElement Content { get; set; }
    }
}

namespace Microsoft.UI.Xaml.Controls
{
    public enum ContentDialogResult { None = 0, Primary = 1, Secondary = 2 }

    public class ContentDialog
    {
        public object Title { get; set; }
        public object Content { get; set; }
        public string CloseButtonText { get; set; }
        public XamlRoot XamlRoot { get; set; }

        public async Task<ContentDialogResult> ShowAsync()
        {
            // XamlRoot is never checked here, though WinUI throws when it is unset.
            await HeadlessHost.DisplayAlert(Title?.ToString(), Content?.ToString(), null, CloseButtonText);
            return ContentDialogResult.None;
        }
    }
}
