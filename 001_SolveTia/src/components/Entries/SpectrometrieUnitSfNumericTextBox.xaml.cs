/*
 * Wraps an SfNumericEntry and a unit label in a Frame, so pages can set the number, its enabled
 * state, range and unit through this control's own bindable properties. The constructor binds the
 * inner controls to those properties, with this control as the binding source. Edits made in the
 * inner entry flow back into Value through that binding, and each change is re-raised as
 * ValueChange.
 */
using Syncfusion.Maui.Inputs;

namespace SolveTia.Components.Entries;

public partial class SpectrometrieUnitSfNumericTextBox : Frame
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);
    public static readonly BindableProperty BoolProperty = BindableProperty.Create(nameof(Activate), typeof(bool), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Unit), typeof(string), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);
    public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(NumberDigits), typeof(int), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);
    /// <summary>
    /// Minimum and Maximum are typed as object, so any value can be assigned here; it reaches the
    /// inner entry only through the constructor's bindings.
    /// </summary>
    public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(nameof(Minimum), typeof(Object), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);
    public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(Maximum), typeof(Object), typeof(SolveTia.ViewModels.CalibrationViewModels.SpectrometryViewModel), null, BindingMode.TwoWay);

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

    public SpectrometrieUnitSfNumericTextBox()
    {
        InitializeComponent();

        // These bindings must come after InitializeComponent, because NumericTextBox and TextUnit
        // exist only once the XAML has loaded. Each binding names this control as its source, so
        // the paths resolve against its own properties and not against the inherited
        // BindingContext.
        NumericTextBox.SetBinding(SfNumericEntry.ValueProperty, new Binding("Value", BindingMode.Default, source: this));
        NumericTextBox.SetBinding(SfNumericEntry.IsEnabledProperty, new Binding("Activate", BindingMode.Default, source: this));
        NumericTextBox.SetBinding(SfNumericEntry.MinimumProperty, new Binding("Minimum", BindingMode.Default, source: this));
        NumericTextBox.SetBinding(SfNumericEntry.MaximumProperty, new Binding("Maximum", BindingMode.Default, source: this));
        TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", BindingMode.Default, source: this));
        NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
    }

    /// <summary>
    /// Raised once for each ValueChanged of the inner entry. The arguments are empty, so handlers
    /// read Value from the sender.
    /// </summary>
    public event EventHandler ValueChange;

    private void NumericTextBox_ValueChanged(object sender, NumericEntryValueChangedEventArgs e)
    {
        ValueChange?.Invoke(this, EventArgs.Empty);
    }
}
