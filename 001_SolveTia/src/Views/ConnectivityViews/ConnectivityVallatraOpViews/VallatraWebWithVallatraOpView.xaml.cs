using SolveTia.ViewModels.ConnectivityViewModels.ConnectivityVallatraOpViewModels;

namespace SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;

public partial class VallatraWebWithVallatraOpView : ContentView
{
    public VallatraWebWithVallatraOpView()
    {
        InitializeComponent();
        BindingContext = VallatraWebWithVallatraOpViewModel.Instance;
    }

    // Appairage du VallatraOp avec VallatraWeb à partir du fichier de licences (QR)
    private async void AppairVallatraOpToVallatraWeb(object sender, EventArgs e)
    {
        await VallatraWebWithVallatraOpViewModel.Instance.AppairVallatraOpToVallatraWeb();
    }
}
