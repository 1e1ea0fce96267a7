/*
 * Wraps a numeric entry and a unit label in a frame, exposing Value, Activate, Unit, Minimum and
 * Maximum as two-way bindable properties that the constructor binds onto the inner controls with
 * this control as source. Changes in the entry are re-raised as ValueChange, and completing input
 * can start a measurement on the shared counting-measure view model singleton.
 */
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

namespace SolveTia.Components.Entries;

public partial class CountingMeasureSfNumericIntegerTextBox : Frame
{
    public static readonly BindableProperty ValueProperty =
        BindableProperty.Create(nameof(Value), typeof(double), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty BoolProperty =
        BindableProperty.Create(nameof(Activate), typeof(bool), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Unit), typeof(string), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty NumberProperty =
        BindableProperty.Create(nameof(NumberDigits), typeof(int), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty MinimumValueProperty =
        BindableProperty.Create(nameof(Minimum), typeof(object), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);

    public static readonly BindableProperty MaximumValueProperty =
        BindableProperty.Create(nameof(Maximum), typeof(object), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay, null);
    
    public CountingMeasureSfNumericIntegerTextBox()
    {
        // InitializeComponent has to run first, because NumericTextBox and TextUnit come from the
        // XAML and must exist before the bindings below can be set on them.
        InitializeComponent();
        // Each binding uses this control as its source, so a value bound from outside flows to the
        // inner entry, and edits in the entry flow back through the two-way Value property.
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.ValueProperty, new Binding("Value", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.IsEnabledProperty, new Binding("Activate", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MinimumProperty, new Binding("Minimum", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MaximumProperty, new Binding("Maximum", source: this));
        
        TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", source: this));

        NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
    }

    public double Value
    {
        get
        {
            return (double)GetValue(ValueProperty);
        }
        set
        {
            SetValue(ValueProperty, value);
        }
    }

    public bool Activate
    {
        get
        {
            return (bool)GetValue(BoolProperty);
        }
        set
        {
            SetValue(BoolProperty, value);
        }
    }
    
    
    public string Unit
    {
        get => (string) GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// NumberDigits is stored, but the constructor does not bind it to any inner control.
    /// </summary>
    public int NumberDigits
    {
        get => (int) GetValue(NumberProperty);
        set => SetValue(NumberProperty, value);
    }
    
    public object Minimum
    {
        get => GetValue(MinimumValueProperty);
        set => SetValue(MinimumValueProperty, value);
    }
    
    public object Maximum
    {
        get => GetValue(MaximumValueProperty);
        set => SetValue(MaximumValueProperty, value);
    }
    
    public event EventHandler? ValueChange;

    /// <summary>
    /// Re-raises the entry's change as ValueChange with empty args, so handlers read the new number
    /// from Value.
    /// </summary>
    private void NumericTextBox_ValueChanged(object sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs e)
    {
        ValueChange?.Invoke(this, EventArgs.Empty);
    }
    
    private void NumericTextBox_Completed(System.Object? sender, System.EventArgs e)
    { 
        // Only starts when the singleton view model has a nonzero Duration; with Duration 0,
        // completing the entry does nothing. Focus is dropped from the entry first, then the
        // button text switches to the stop label before StartMesure runs.
        if (CountingMeasureConformityVallatraLightsViewModel.Instance.Duration != 0)
        {
            NumericTextBox.Unfocus(); 
            CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure = SolveTia.Resources.Strings.AppRes.stop_measurement;
            CountingMeasureConformityVallatraLightsViewModel.Instance.StartMesure();
        }
    }
}
