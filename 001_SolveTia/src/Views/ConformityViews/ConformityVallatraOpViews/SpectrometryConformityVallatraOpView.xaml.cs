using SolveTia.Resources.Strings;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraOpViewModels;
using Syncfusion.Maui.Charts;
using SolveTia.ViewModels.CalibrationViewModels;


namespace SolveTia.Views.ConformityViews.ConformityVallatraOpViews;

/// <summary>
/// SpectrometryConformityVallatraOpView est la vue associée au ViewModel
/// SpectrometryConformityVallatraOpViewModel. Elle affiche le spectre mesuré
/// du Vallatra OP : graphe interactif (Syncfusion), paramètres du pic à
/// détecter (isotope, énergie mesurée, fenêtre min/max) et erreur.
/// </summary>
public partial class SpectrometryConformityVallatraOpView : ContentView
{
    public SpectrometryConformityVallatraOpView()
    {
        this.InitializeComponent();

        // The BindingContext is set only when the Vallatra OP model exists; otherwise the view
        // keeps no binding.
        if (Sensors.VallatraOp.VallatraOpModel.Instance != null)
        {
            this.BindingContext = SpectrometryViewModel.Instance;
        }
    }

    /// <summary>
    /// Propose l'énergie correspondant à l'isotope sélectionné dans
    /// PickerIsotope.
    /// </summary>
    private void PickerIsotope_SelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;

        // SelectedIndex is -1 when nothing is selected and is passed on unchanged.
        SpectrometryViewModel.Instance.SuggestEnergySwitchIsotope(picker.SelectedIndex);

    }

    /// <summary>
    /// Aiguille le point du spectre sélectionné dans le graphe vers le bon
    /// champ (minimum, maximum ou valeur centrale) selon le champ de saisie
    /// actuellement actif.
    /// </summary>
    private void grapheSpectre_SelectionChanged(object sender, ChartSelectionChangedEventArgs chartSelectionChangedEventArgs)
    {
        // NewIndexes is empty when a point is deselected; returning here keeps First() from
        // throwing.
        if (!chartSelectionChangedEventArgs.NewIndexes.Any())
        {
            return;
        }

        // Focus decides the target: minimum is checked before maximum, and any other state sets
        // the central energy.
        if (EntryEnergieMinimum.IsFocused)
        {
            SpectrometryViewModel.Instance.GrapheSpectreMinimumValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
        }

        else if(EntryEnergieMaximum.IsFocused)
        {
            SpectrometryViewModel.Instance.GrapheSpectreMaximumValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
        }
        else
        {
            SpectrometryViewModel.Instance.GrapheSpectreEnergyValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
        }
    }

    private void ResetButton_Clicked(object sender, EventArgs e)
    {
        SpectrometryViewModel.Instance.InitSpectrum();
        // The zoom is cleared too, so the reloaded spectrum is shown in full.
        zoom.Reset();
    }

    /// <summary>
    /// Bascule l'axe Y du graphe entre une échelle numérique et une échelle
    /// logarithmique selon l'état de la case à cocher cbLog.
    /// </summary>
    private void cbLog_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        var cb = (CheckBox)sender;

        ChartAxisTitle chartAxisTitle = new() { Text = AppRes.cps };
        if (cb.IsChecked)
        {
            LogarithmicAxis axeY = new();
            axeY.Title = chartAxisTitle;
            // The axis type cannot change in place, so the first Y axis is replaced by a new
            // object.
            grapheSpectre.YAxes[0] = axeY;
        }

        else
        {
            NumericalAxis axeY = new();
            axeY.Title = chartAxisTitle;
            grapheSpectre.YAxes[0] = axeY;
        }
    }

    /// <summary>
    /// Calcule le centre d'énergie à partir des valeurs minimum et maximum
    /// saisies, après avoir retiré le focus des champs correspondants.
    /// </summary>
    private void CalculateCenterofEnergie(object sender, EventArgs e)
    {
        // Both fields lose focus before the calculation, so later chart selections go to the
        // central energy instead of a bound.
        this.EntryEnergieMaximum.Unfocus();
        this.EntryEnergieMinimum.Unfocus();
        SpectrometryViewModel.Instance.CalculateGaussian();
    }



}
