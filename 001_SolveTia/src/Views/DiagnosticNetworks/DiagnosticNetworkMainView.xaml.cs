/*
 * Code-behind for a scrolling network-diagnostic page, shared through a static Instance and bound
 * to the DiagnosticNetworkMainViewModel singleton. The picker and entry handlers write the chosen
 * server index or the typed custom server into that view model, then call ActivateButtonDiagnostic
 * after each change. The buttons hand off to the view model's start and export methods, or show
 * the notice popup.
 */
using SolveTia.ViewModels;
using SolveTia.Views.DiagnosticNetworkViews;

namespace SolveTia.Views.DiagnosticNetworks;

public partial class DiagnosticNetworkMainView : ScrollView
{
    public static DiagnosticNetworkMainView Instance { get; } = new DiagnosticNetworkMainView();

    public DiagnosticNetworkMainView()
    {
        BindingContext = DiagnosticNetworkMainViewModel.Instance;
        InitializeComponent();
        // Serveur sélectionné par défaut : le premier de la liste
        DiagnosticNetworkMainViewModel.Instance.ActivateButtonDiagnostic();
    }

    private void ServerPicker_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A Picker reports SelectedIndex -1 when nothing is selected, for example after its items
        // are reset. Returning here keeps -1 out of SelectedIndexServer and skips the
        // ActivateButtonDiagnostic call.
        if (((Picker)sender).SelectedIndex < 0)
            return;

        DiagnosticNetworkMainViewModel.Instance.SelectedIndexServer = ((Picker)sender).SelectedIndex;
        DiagnosticNetworkMainViewModel.Instance.ActivateButtonDiagnostic();
    }

    // Serveur personnalisé
    private void ServerEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        DiagnosticNetworkMainViewModel.Instance.PersonalizedServerValue = e.NewTextValue;
        DiagnosticNetworkMainViewModel.Instance.ActivateButtonDiagnostic();
    }

    private void StartDiagnosticButton_Clicked(object sender, EventArgs e)
    {
        DiagnosticNetworkMainViewModel.Instance.StartDiagnosticNetwork();
    }

    // Affiche la notice d'utilisation du diagnostic réseau
    private void NoticeButton_Clicked(object sender, EventArgs e)
    {
        NoticePopup.Instance.Show();
    }

    private void ExportButton_Clicked(object sender, EventArgs e)
    {
        DiagnosticNetworkMainViewModel.Instance.Export();
    }
}
