using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Components.Entries;

public partial class DosimetrySfNumericIntegerTextBox : Frame
{
    public DosimetrySfNumericIntegerTextBox()
	{
		InitializeComponent();
		// Each binding uses this control as its source, so setting Value, Activate, Minimum or
		// Maximum on the control drives the inner numeric entry. Activate maps onto the entry's
		// IsEnabled rather than onto the control itself.
		NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.ValueProperty, new Binding("Value", source: this));
        NumericTextBox.SetBinding(IsEnabledProperty, new Binding("Activate", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MinimumProperty, new Binding("Minimum", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MaximumProperty, new Binding("Maximum", source: this));
        TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", source: this));

        // Forwards every value change of the inner entry to the ValueChange event.
        NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
    }
	
    public double Value
    {
        get { return (double)GetValue(ValueProperty); }
        set { SetValue(ValueProperty, value); }
    }

    public bool Activate
    {
        get { return (bool)GetValue(BoolProperty); }
        set { SetValue(BoolProperty, value); }
    }

    public string Unit
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public int NumberDigits
    {
        get { return (int)GetValue(NumberProperty); }
        set { SetValue(NumberProperty, value); }
    }

    /// <summary>
    /// Minimum and Maximum are typed as object and pass through bindings into the entry's limits,
    /// so any conversion to a number happens in those bindings.
    /// </summary>
    public object Minimum
    {
        get { return GetValue(MinimumValueProperty); }
        set { SetValue(MinimumValueProperty, value); }
    }

    public object Maximum
    {
        get { return GetValue(MaximumValueProperty); }
        set { SetValue(MaximumValueProperty, value); }
    }

    /// <summary>
    /// Every property defaults to two-way binding, so a page binding to Value, Activate or Unit can
    /// receive updates written back from the control.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(double), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty BoolProperty = BindableProperty.Create("Activate", typeof(bool), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty TextProperty = BindableProperty.Create("Unit", typeof(string), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty NumberProperty = BindableProperty.Create("NumberDigits", typeof(int), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create("Minimum", typeof(object), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create("Maximum", typeof(object), typeof(DosimetryViewModel), defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Raised with EventArgs.Empty, so handlers get no new value and must read Value themselves.
    /// </summary>
    public event EventHandler ValueChange;

    private void NumericTextBox_ValueChanged(object sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs e)
    {
        // With no subscribers the change is dropped silently.
        if (this.ValueChange != null)
            this.ValueChange(this, EventArgs.Empty);
    }

    private void NumericTextBox_Completed(object sender, EventArgs e)
    {
        // Completing entry starts a measurement only when the shared view model's MeasureDuration
        // is non-zero; a duration of 0 leaves focus and state unchanged.
        if (DosimetryViewModel.Instance.MeasureDuration != 0)
        {
            NumericTextBox.Unfocus();
            // The button title switches to the stop text before StartMesure runs, so the button
            // already shows the stop action once the measurement begins.
            DosimetryViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.stop_measurement;
            DosimetryViewModel.Instance.StartMesure();
        }
    }
}
