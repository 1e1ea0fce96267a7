using SolveTia.Appli;
using SolveTia.Components.Buttons;
using SolveTia.Resources.Strings;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraLightsViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraLightsViews;

/// <summary>
/// Vue globale de la boîte à ampoules Vallatra Lights.
/// </summary>
public partial class SensorGlobalViewVallatraLights : ContentView
{
    #region Constructeurs
    /// <summary>
    /// Méthode permettant d'initialiser la vue de la boîte à ampoules Vallatra Lights.
    /// </summary>
    public SensorGlobalViewVallatraLights()
	{
        //On vérifie que le capteur est une boîte à ampoules Vallatra Lights.
        if (SensorsChecker.IsVallatraLights())
        {
            //Initialisation de la vue
            BindingContext = SensorGlobalVallatraLightsViewModel.Instance;
            // InitializeComponent runs only when the sensor is a Vallatra Lights box. For any
            // other sensor the view has no XAML content and no binding context. The context is the
            // shared Instance, so every copy of this view binds to the same view model state.
            InitializeComponent();
        }
    }
    #endregion

    #region Méthodes évènement
    /// <summary>
    /// Méthode permettant de réinitialiser les réglages d'usine.
    /// </summary>
    private async void ResetProduct_Clicked(object sender, EventArgs e)
    {
        // Remettre les paramètres par défaut du capteur
        await SensorGlobalVallatraLightsViewModel.Instance.ResetProduct();
    }

    /// <summary>
    /// Méthode permettant de déconnecter la tablette du capteur.
    /// </summary>
    public async void Disconnect_Clicked(object sender, EventArgs e)
    {
        //Déconnecter la tablette du capteur.
        await Disconnection.Disconnect();
    }
    #endregion
}
