/*
 * Code-behind for the spectrometry calibration view: each UI event (isotope picker, chart taps,
 * buttons, log-scale checkbox) is forwarded to the shared SpectrometryViewModel.Instance. The
 * binding context is set only if VallatraOpModel.Instance exists when the view is constructed.
 * Chart taps go to the minimum, maximum or energy value depending on which entry has focus. One
 * lazily created view is shared through Instance.
 */
#pragma warning disable CS9193

using SolveTia.Components.Buttons;
using SolveTia.Components.Cards;
using SolveTia.Components.Entries;
using SolveTia.Components.Labels;
using SolveTia.Components.Lines;
using SolveTia.Sensors.VallatraOp;
using SolveTia.ViewModels.CalibrationViewModels;
using Syncfusion.Maui.Charts;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.Buttons;

namespace SolveTia.Views.CalibrationViews;

public partial class SpectrometryView : ContentView
{
    public SpectrometryView()
    {
        InitializeComponent();

        // Nothing in this class sets the binding context later, so a view built before the model
        // exists stays unbound, and Instance keeps returning that same view.
        if (VallatraOpModel.Instance != null)// Binding not possible when VallatraOP is not connected
        {
            BindingContext = SpectrometryViewModel.Instance;
        }
    }

    void PickerIsotope_SelectedIndexChanged(System.Object sender, System.EventArgs e)
    {
        // The cast requires this handler to be attached only to a Picker; SelectedIndex is passed
        // as is, including -1 when nothing is selected.
        var picker = (Picker)sender;
        SpectrometryViewModel.Instance.SuggestEnergySwitchIsotope(picker.SelectedIndex);
    }

    // When user touches graph
    void grapheSpectre_SelectionChanged(System.Object sender, Syncfusion.Maui.Charts.ChartSelectionChangedEventArgs chartSelectionChangedEventArgs)
    {

        // The tapped point's index fills whichever energy entry has focus, and focus is then
        // requested again so the same entry stays the target of the next tap.
        if (EntryEnergieMinimum.IsFocused)
        {
            SpectrometryViewModel.Instance.GrapheSpectreMinimumValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
            EntryEnergieMinimum.Focus();
        }
        else if (EntryEnergieMaximum.IsFocused)
        {
            SpectrometryViewModel.Instance.GrapheSpectreMaximumValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
            EntryEnergieMaximum.Focus();
        }
        else
        {
            SpectrometryViewModel.Instance.GrapheSpectreEnergyValueSelectionChanged(chartSelectionChangedEventArgs.NewIndexes.First());
        }
    }

    // When user clicks on button for calculating center
    void CalculateCenterofEnergie(System.Object sender, System.EventArgs e)
    {
        SpectrometryViewModel.Instance.CalculateGaussian();
    }

    // When click on reset
    void ResetButton_Clicked(System.Object sender, System.EventArgs e)
    {

        SpectrometryViewModel.Instance.InitSpectrum();
        // On reset Graph Main View
        zoom.Reset();
    }

    void cbLog_CheckedChanged(System.Object sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
    {
        // The handler must be attached to a CheckBox, or the cast throws.
        var cb = (CheckBox)sender;
        ChartAxisTitle xAxisTittle = new ChartAxisTitle()
        {
            Text = SolveTia.Resources.Strings.AppRes.cps,
        };
        ChartAxis axis;
        // The first X axis is replaced by a new axis object, so the title is built each time;
        // XAxes must already hold at least one axis.
        if (cb.IsChecked == true)
        {
            axis = new LogarithmicAxis();
            axis.Title = xAxisTittle;
            grapheSpectre.XAxes[0] = axis;
        }
        else
        {
            axis = new NumericalAxis();
            axis.Title = xAxisTittle;
            grapheSpectre.XAxes[0] = axis;
        }
    }

    // When user clicks on button for calculating factor of energy
    void SuggestCalibrationFactorEnergy(System.Object sender, System.EventArgs e)
    {
        SpectrometryViewModel.Instance.SuggestCalibrationFactorEnergy();
    }

    // When user clicks on button for exporting
    void Export_SpectrometryDatas(System.Object sender, System.EventArgs e)
    {
        SpectrometryViewModel.Instance.Export_SpectrometryDatas();
    }

    void ChartSelectionBehavior_OnSelectionChanged(object sender, ChartSelectionChangedEventArgs e)
    {
        // Unlike grapheSpectre_SelectionChanged, this handler always targets the energy value and
        // ignores entry focus.
        SpectrometryViewModel.Instance.GrapheSpectreEnergyValueSelectionChanged(e.NewIndexes.First());
    }

    private static SpectrometryView spectroview;
    /// <summary>
    /// Lazy creation with no locking; the first access runs the constructor and its binding check.
    /// </summary>
    public static SpectrometryView Instance
    {
        get
        {
            if (spectroview == null)
            {
                spectroview = new SpectrometryView();
            }
            return spectroview;
        }
    }


    void RecalibrateButton_Clicked(object sender, System.EventArgs e)
    {
        // The unfocus handler is called directly with null sender and args before the factor is
        // sent.
        NewFactorEntry_Unfocused(null, null);
        SpectrometryViewModel.Instance.SentFactorEnergyToVallatraOp();
    }

    void NewFactorEntry_Focused(object sender, FocusEventArgs e)
    {
    }

    void NewFactorEntry_Unfocused(object sender, FocusEventArgs e)
    {
    }

}
