/*
 * Holds one bar of the spectrum bar chart, a count and an energy, for data binding. Each setter
 * stores the value and raises PropertyChanged with its own property name on every assignment, even
 * when the value is unchanged.
 */
using System.ComponentModel;
namespace SolveTia.ViewModels.CalibrationViewModels;

/// <summary>
/// Représente un élément du graphique du spectre en barres
/// </summary>
public class BarChartSpectreViewModel : INotifyPropertyChanged
{
    private ulong coups;
    public ulong Coups
    {
        get => coups;
        set
        {
            coups = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Coups)));
        }
    }

    private double energie;
    public double Energie
    {
        get => energie;
        set
        {
            energie = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Energie)));
        }
    }


    public event PropertyChangedEventHandler? PropertyChanged;
}
