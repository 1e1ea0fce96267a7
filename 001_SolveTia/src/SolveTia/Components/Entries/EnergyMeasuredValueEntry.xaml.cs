/*
 * Wraps a Syncfusion numeric entry in a frame, binding the entry's value to this control's Value
 * so a page can bind a measured energy through it.
 */
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Components.Entries;

public partial class EnergyMeasuredValueEntry : Frame
{
    /// <summary>
    /// No binding mode is given, so it uses the one-way default, and typed values don't reach a
    /// page binding unless that binding asks for two-way.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(
    propertyName: "Value",
    returnType: typeof(double),
    declaringType: typeof(SpectrometryViewModel));
    public double Value
    {
        get { return (double)GetValue(ValueProperty); }
        set { SetValue(ValueProperty, value); }
    }
    public EnergyMeasuredValueEntry()
	{
		InitializeComponent();
        EnergyEntry.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.ValueProperty, new Binding("Value", source: this));
	}
}
