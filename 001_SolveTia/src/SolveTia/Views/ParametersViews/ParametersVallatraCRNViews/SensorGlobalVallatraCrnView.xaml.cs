using SolveTia.Appli;
using SolveTia.ExportReports;
using SolveTia.Utils.Helpers;
using SolveTia.ViewModels.ParametersViewModels;
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraCrnViewModels;

namespace SolveTia.Views.ParametersViews.ParametersVallatraCRNViews;

/// <summary>
/// Affichage de la view Parametre du Vallatra CRN
/// </summary>
public partial class SensorGlobalVallatraCrnView : ContentView
{
    #region Constructeurs
    public SensorGlobalVallatraCrnView()
    {
        //initialisation
        InitializeComponent();

        //definition des parametres de la page
        if (SensorsChecker.IsVallatraCrn())
        {
            // Only set when the connected sensor is a Vallatra CRN; otherwise the view has no
            // binding context and its bindings stay empty. Every view built this way shares the
            // same Instance.
            BindingContext = SensorGlobalVallatraCrnViewModel.Instance; //instance
        }
    }
    #endregion

    #region Actions
    /// <summary>
    /// Deconnecte le capteur
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Disconnect_Clicked(System.Object? sender, System.EventArgs e)
    {
        await Disconnection.Disconnect();
    }

    /// <summary>
    /// Exporte les informations technique du capteur en format pdf
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExportInPdf_Clicked(System.Object? sender, System.EventArgs e)
    {
        // The informations are gathered again on each click rather than kept by the view.
        CompleteInformationsReport.ExportPdf(Sensors.VallatraCRN.VallatraCrnInformationCreator.GetVallatraCrnInformations());
    }

    /// <summary>
    /// Exporte les informations technique du capteur en format txt
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExportInTxt_Clicked(System.Object? sender, System.EventArgs e)
    {
        // Unlike the PDF export, the text export goes through the shared Instance.
        CompleteInformationsReport.Instance.ExportTxt(Sensors.VallatraCRN.VallatraCrnInformationCreator.GetVallatraCrnInformations());
    }
    #endregion
}
