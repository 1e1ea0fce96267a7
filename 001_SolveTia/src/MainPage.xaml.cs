/*
 * Hosts the side menu and the content area, and swaps the content for the view of each menu
 * section. The constructor records itself as the shared page, adds the no-sensor dialog and the
 * update popup to the grid, sets the licence text, disables the sensor sections and shows the
 * connection view. Once a sensor is identified, SetButtonsAccordingSensor enables sections from
 * the SensorsChecker tests. Each Go handler then refreshes the singleton view for the connected
 * sensor family and hands it to ShowView, which resets the other enabled buttons and marks the
 * chosen one active. GoLoadingView disables the menu again while a product loads.
 */
using SolveTia.Components.Buttons;
using SolveTia.Components.Dialogs;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels;
using SolveTia.ViewModels.LicencesViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraOpViewModels;
using SolveTia.Views.CalibrationViews;
using SolveTia.Views.ConformityViews;
using SolveTia.Views.ConformityViews.ConformityRadNextGenViews;
using SolveTia.Views.ConformityViews.ConformityVallatraBoxViews;
using SolveTia.Views.ConformityViews.ConformityVallatraCrnViews;
using SolveTia.Views.ConnectionViews;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraBoxViews;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraCrnViews;
using SolveTia.Views.ConnectivityViews.ConnectivityVallatraOpViews;
using SolveTia.Views.DiagnosticNetworks;
using SolveTia.Views.DiagnosticSensorViews;
using SolveTia.Views.LicencesViews;
using SolveTia.Views.ParametersViews;
using SolveTia.Views.ParametersViews.ParametersRadNextGenViews;
using SolveTia.Views.ParametersViews.ParametersVallatraBoxOldViews;
using SolveTia.Views.ParametersViews.ParametersVallatraBoxViews;
using SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;
using SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;
using SolveTia.Views.ParametersViews.ParametersVallatraOpViews;
using SolveTia.Views.ParametersViews.ParametersVallatraStickViews;
using SolveTia.Views.PopUps;
using SolveTia.Views.ProfilViews;

namespace SolveTia;

/// <summary>
/// Page principale : menu latéral et zone de contenu
/// </summary>
public partial class MainPage : ContentPage
{
    /// <summary>
    /// Shared page: assigned by every constructor call, so the most recently built page wins.
    /// GetInstance creates one only when none has been built yet.
    /// </summary>
    private static MainPage _instance;

    /// <summary>
    /// Returns the page already built, otherwise builds one; the constructor assigns _instance
    /// itself, so the ??= stores that same object.
    /// </summary>
    public static MainPage GetInstance()
    {
        _instance ??= new MainPage();
        return _instance;
    }

    /// <summary>
    /// Vrai dès qu'une trame de l'ancienne VallatraBox est reçue
    /// </summary>
    public bool DataReceived { get; set; }

    /// <summary>
    /// MainGrid, MainFlexLayout and the side buttons are created by InitializeComponent, so it has
    /// to run before any of them is used below.
    /// </summary>
    public MainPage()
    {
        _instance = this;
        InitializeComponent();
        MainGrid.Children.Add(NoSensorDetectedDialog.Instance);
        MainGrid.Children.Add(UpdateSensorPopUp.Instance);
        FlyoutViewModel.Instance.SetLicenceSolveTia();
        // Leaves the five sensor sections disabled and the connection button active, matching the
        // connection view shown on the next line.
        DisableSideBar();
        MainFlexLayout.Content = ConnectionView.Instance;
    }

    /// <summary>
    /// The sections that need a connected sensor, rebuilt on each access; the network diagnostic,
    /// connection and profile buttons are not in it, so DisableSideBar never disables them.
    /// </summary>
    private IEnumerable<SideBarButton> SensorButtons =>
        [ParameterButton, ConnectivityButton, CalibrationButton, ConformityButton, DiagnosticSensorButton];

    /// <summary>
    /// Affiche une vue dans la zone de contenu et active le bouton du menu correspondant
    /// </summary>
    private void ShowView(View view, SideBarButton button)
    {
        // Every button that is currently enabled goes back to the plain enabled look, which clears
        // the previous active one; disabled buttons stay disabled. The target button is activated
        // after the loop, so the loop cannot undo it.
        foreach (var other in SensorButtons.Append(DiagnosticNetworkButton).Append(ConnexionButton).Append(ProfilButton))
        {
            if (other.IsEnabled)
            {
                other.EnableButton();
            }
        }
        button.ActiveButton();
        MainFlexLayout.Content = view;
    }

    public void DisableSideBar()
    {
        foreach (var button in SensorButtons)
        {
            button.DisableButton();
        }
        ConnexionButton.ActiveButton();
    }

    /// <summary>
    /// Active les boutons du menu selon les rubriques disponibles pour le capteur connecté
    /// </summary>
    public void SetButtonsAccordingSensor()
    {
        // Parameters, calibration and diagnostic follow isConnected (old, new or VallatraLights
        // sensor). Connectivity is only for VallatraOp, VallatraBox and VallatraCRN, and
        // conformity only for new sensors and VallatraLights. Connection is always enabled;
        // network diagnostic and profile are left as they are.
        var isConnected = SensorsChecker.IsOldSensors() || SensorsChecker.IsNewSensors() || SensorsChecker.IsVallatraLights();
        SetButtonState(ParameterButton, isConnected);
        SetButtonState(ConnectivityButton, SensorsChecker.IsVallatraOp() || SensorsChecker.IsVallatraBox() || SensorsChecker.IsVallatraCrn());
        SetButtonState(CalibrationButton, isConnected);
        SetButtonState(ConformityButton, SensorsChecker.IsNewSensors() || SensorsChecker.IsVallatraLights());
        SetButtonState(DiagnosticSensorButton, isConnected);
        SetButtonState(ConnexionButton, true);
    }

    private static void SetButtonState(SideBarButton button, bool isEnabled)
    {
        if (isEnabled)
        {
            button.EnableButton();
        }
        else
        {
            button.DisableButton();
        }
    }

    /// <summary>
    /// Only awaits an already completed task, so the whole method runs synchronously before
    /// returning.
    /// </summary>
    public async Task GoLoadingView(int productId)
    {
        DisableSideBar();
        MainFlexLayout.Content = new LoadingView(productId);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Button states are set first so the parameter button is enabled before ShowView activates it.
    /// When no sensor family matches, ParameterPage is null, the type test below fails and the
    /// content stays unchanged.
    /// </summary>
    public void GoParameterPage(object sender, EventArgs e)
    {
        SetButtonsAccordingSensor();
        ParameterMainView.ParameterPage = GetSensorParameterView();
        // La page reste la même d'une connexion à l'autre : elle se met à jour avec la dernière identification
        if (SensorsChecker.IsVallatraOp()) ParametersVallatraOpMainViewModel.Instance.UpdateAll();
        else if (SensorsChecker.IsVallatraBox()) ParameterVallatraBoxMainViewModel.Instance.UpdateAll();
        else if (SensorsChecker.IsVallatraCrn()) ParameterVallatraCrnMainViewModel.Instance.UpdateAll();
        if (ParameterMainView.ParameterPage is View view)
        {
            ShowView(view, ParameterButton);
        }
    }

    /// <summary>
    /// The first matching test wins, in this order; returns null when no sensor family matches.
    /// </summary>
    private static View GetSensorParameterView()
    {
        if (SensorsChecker.IsVallatraOp()) return ParameterVallatraOpMainView.Instance;
        if (SensorsChecker.IsVallatraBox()) return ParameterVallatraBoxMainView.Instance;
        if (SensorsChecker.IsVallatraCrn()) return ParameterVallatraCrnMainView.Instance;
        if (SensorsChecker.IsVallatraLights())
        {
            // Blocs affichés selon le modèle VallatraLights connecté
            ParametersVallatraLightsMainView.Instance.SetViewsVisibility();
            return ParametersVallatraLightsMainView.Instance;
        }
        if (SensorsChecker.IsRadNextGen()) return ParameterRadNextGenMainView.Instance;
        if (SensorsChecker.IsVallatraBoxOld()) return ParametersVallatraBoxOldMainView.Instance;
        if (SensorsChecker.IsVallatraStick()) return ParametersVallatraStickMainView.Instance;
        return null;
    }

    /// <summary>
    /// Only VallatraOp, VallatraBox and VallatraCRN have a connectivity view; for any other sensor
    /// the click changes nothing, which matches the button only being enabled for these three.
    /// </summary>
    private void GoConnectivityPage(object sender, EventArgs e)
    {
        // Les vues de connectivité se mettent à jour avec la dernière identification du capteur
        if (SensorsChecker.IsVallatraOp()) { ConnectivityVallatraOpMainView.Instance.SetVisibilityViews(); ConnectivityVallatraOpMainView.Instance.UpdateAll(); ShowView(ConnectivityVallatraOpMainView.Instance, ConnectivityButton); }
        else if (SensorsChecker.IsVallatraBox()) { ConnectivityVallatraBoxMainView.Instance.UpdateAll(); ShowView(ConnectivityVallatraBoxMainView.Instance, ConnectivityButton); }
        else if (SensorsChecker.IsVallatraCrn()) { ConnectivityVallatraCrnMainView.Instance.UpdateAll(); ShowView(ConnectivityVallatraCrnMainView.Instance, ConnectivityButton); }
    }

    /// <summary>
    /// Refreshes the calibration data before the shared calibration view is shown.
    /// </summary>
    private void GoCalibrationPage(object sender, EventArgs e)
    {
        ViewModels.CalibrationViewModels.DatasViewModel.Instance.UpdateAll();
        ShowView(CalibrationMainView.Instance, CalibrationButton);
    }

    private void GoConformityPage(object sender, EventArgs e)
    {
        // VallatraOp and VallatraLights share the same conformity view; when no branch matches,
        // the click does nothing.
        if (SensorsChecker.IsVallatraOp() || SensorsChecker.IsVallatraLights()) ShowView(ConformityMainView.Instance, ConformityButton);
        else if (SensorsChecker.IsVallatraBox()) ShowView(ConformityVallatraBoxMainView.Instance, ConformityButton);
        else if (SensorsChecker.IsVallatraCrn()) ShowView(ConformityVallatraCrnMainView.Instance, ConformityButton);
        else if (SensorsChecker.IsRadNextGen()) ShowView(ConformityRadNextGenMainView.Instance, ConformityButton);
    }

    private void GoDiagnosticSensorPage(object sender, EventArgs e)
    {
        // La fiche se met à jour avec les dernières valeurs du capteur, comme les vues de connectivité
        DiagnosticSensorPageMainView.Instance.LoadViewsAppearing();
        ShowView(DiagnosticSensorPageMainView.Instance, DiagnosticSensorButton);
    }

    private void GoDiagnosticNetworkPage(object sender, EventArgs e)
    {
        ShowView(DiagnosticNetworkMainView.Instance, DiagnosticNetworkButton);
    }

    private void GoProfilPage(object sender, EventArgs e)
    {
        ShowView(ProfilMainView.Instance, ProfilButton);
    }

    public void GoConnectionPage(object sender, EventArgs e)
    {
        ShowView(ConnectionView.Instance, ConnexionButton);
    }

    /// <summary>
    /// The licence is checked before the authentication popup is prepared and the dashboard popup
    /// is shown.
    /// </summary>
    private void OpenVallatraWebDashBoard(object sender, EventArgs e)
    {
        VallatraWebDashBoardPopUpViewModel.Instance.VerifyLicenceValidity();
        VallatraWebDashBoardPopUpViewModel.Instance.ShowAuthenticationPopup();
        VallatraWebDashBoardPopUp.Instance.Show();
    }

    public void CloseConnectionPopUp()
    {
        VallatraWebDashBoardPopUp.Instance.Dismiss();
    }
}
