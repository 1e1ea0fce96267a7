// Stand-in for Page's alert/action-sheet API of MAUI: routed to the headless host (answered with `answer`).
using Microsoft.Maui.Controls.Headless;

namespace Microsoft.Maui.Controls;

public partial class Page
{
    public Task DisplayAlert(string title, string message, string cancel) => HeadlessHost.DisplayAlert(title, message, null, cancel);
    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => HeadlessHost.DisplayAlert(title, message, accept, cancel);
    public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) => HeadlessHost.DisplayActionSheet(title, cancel, destruction, buttons);
}
