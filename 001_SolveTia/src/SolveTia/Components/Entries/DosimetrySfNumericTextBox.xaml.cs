/*
 * Wraps a Syncfusion numeric entry and a unit label in a frame and binds them to this control's
 * own bindable properties, so values a page sets on the frame reach the inner controls. Edits in
 * the entry raise ValueChange. Completing entry starts a measurement on the shared
 * DosimetryViewModel instance, but only when a measure duration is set.
 */
using SolveTia.ViewModels.CalibrationViewModels;

namespace SolveTia.Components.Entries;

public partial class DosimetrySfNumericTextBox : Frame
{
    /// <summary>
    /// Defaults to two-way, so a page binding to Value both supplies the number and receives what
    /// the user types.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(
        propertyName: "Value",
        returnType: typeof(double),
        declaringType: typeof(DosimetryViewModel),
        defaultBindingMode: BindingMode.TwoWay);


    public static readonly BindableProperty BoolProperty = BindableProperty.Create(
        propertyName: "Activate",
        returnType: typeof(bool),
        declaringType: typeof(DosimetryViewModel));

    public static readonly BindableProperty TextProperty = BindableProperty.Create(
       propertyName: "Unit",
       returnType: typeof(string),
       declaringType: typeof(DosimetryViewModel));

    public static readonly BindableProperty NumberProperty = BindableProperty.Create(
         propertyName: "NumberDigits",
         returnType: typeof(int),
         declaringType: typeof(DosimetryViewModel));
    /// <summary>
    /// Typed as object and handed unchanged to the entry's Minimum through the binding in the
    /// constructor; the same holds for Maximum.
    /// </summary>
    public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(
         propertyName: "Minimum",
         returnType: typeof(object),
         declaringType: typeof(DosimetryViewModel));
    public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(
         propertyName: "Maximum",
         returnType: typeof(object),
         declaringType: typeof(DosimetryViewModel));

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

    public string? Unit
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
        get { return (object)GetValue(MinimumValueProperty); }
        set { SetValue(MinimumValueProperty, value); }
    }

    public object Maximum
    {
        get { return (object)GetValue(MaximumValueProperty); }
        set { SetValue(MaximumValueProperty, value); }
    }

    public DosimetrySfNumericTextBox()
    {
        InitializeComponent();
        // Each binding path is resolved through the CLR property of the same name on this control,
        // so the strings must match Value, Activate, Minimum, Maximum and Unit exactly.
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.ValueProperty, new Binding("Value", source: this));
        // Activate enables or disables only the inner entry; the frame and unit label stay as they
        // are.
        NumericTextBox.SetBinding(IsEnabledProperty, new Binding("Activate", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MinimumProperty, new Binding("Minimum", source: this));
        NumericTextBox.SetBinding(Syncfusion.Maui.Inputs.SfNumericEntry.MaximumProperty, new Binding("Maximum", source: this));
        TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", source: this));
        NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
    }
    /// <summary>
    /// Carries no old or new value, so handlers must read Value; it also fires when a bound value
    /// changes the entry, not only on user input.
    /// </summary>
    public event EventHandler ValueChange;
    private void NumericTextBox_ValueChanged(object sender, Syncfusion.Maui.Inputs.NumericEntryValueChangedEventArgs e)
    {
        // Skips raising the event when nothing has subscribed.
        if (ValueChange != null)
        {
            ValueChange(this, EventArgs.Empty);
        }
    }
    private void NumericTextBox_Completed(object sender, EventArgs e)
    {
        // A duration of 0 means confirming the entry does nothing, so no measurement starts
        // without a duration.
        if (DosimetryViewModel.Instance.MeasureDuration != 0)
        {
            NumericTextBox.Unfocus();
            // Sets the button title to the stop text before starting, so the button offers
            // stopping while the measurement runs.
            DosimetryViewModel.Instance.ButtonStartMeasurementTitle = SolveTia.Resources.Strings.AppRes.stop_measurement;
            DosimetryViewModel.Instance.StartMesure();
        }
    }
}
