/*
 * Numeric entry control for an alert threshold: the constructor binds its value, enabled flag and
 * unit to the inner entry and unit label, and each text edit is filtered to digits, commas and
 * dots before ValueChange is raised.
 */
namespace SolveTia.Components.Entries;

public partial class AlertThresholdVallatraOpNumericTextBox
{
    //Threshold
    public static readonly BindableProperty EntryValueProperty = BindableProperty.Create(nameof(EntryValue),
        typeof(double), typeof(ViewModels.ParametersViewModels.ParametersVallatraOpViewModels.AlertThresholdVallatraOpViewModel),
        propertyChanged: null);

    //Activate
    public static readonly BindableProperty BoolProperty = BindableProperty.Create(nameof(Activate), typeof(bool),
        typeof(ViewModels.ParametersViewModels.ParametersVallatraOpViewModels.AlertThresholdVallatraOpViewModel),
        propertyChanged: null);

    //Unit
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Unit), typeof(string),
        typeof(ViewModels.ParametersViewModels.ParametersVallatraOpViewModels.AlertThresholdVallatraOpViewModel),
        propertyChanged: null);

    public AlertThresholdVallatraOpNumericTextBox()
    {
        InitializeComponent();

        // These bindings use this control as their source, so values set on EntryValue, Activate
        // and Unit flow to the entry's text, its enabled state and the unit label.
        NumericTextBox.SetBinding(Entry.TextProperty, new Binding(nameof(EntryValue), BindingMode.Default, null, null,
            null, this));
        NumericTextBox.SetBinding(IsEnabledProperty, new Binding(nameof(Activate), BindingMode.Default, null, null, null,
            this));
        TextUnit.SetBinding(Label.TextProperty, new Binding(nameof(Unit), BindingMode.Default, null, null, null,
            this));
    }

    public double EntryValue
    {
        get => (double)GetValue(EntryValueProperty);
        set => SetValue(EntryValueProperty, value);
    }

    public bool Activate
    {
        get => (bool)GetValue(BoolProperty);
        set => SetValue(BoolProperty, value);
    }

    public string Unit
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    //Events
    public event EventHandler ValueChange;

    private void NumericTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Empty text passes this check because All is true for an empty string, so clearing the
        // entry still raises ValueChange.
        if (NumericTextBox.Text.All(c => char.IsDigit(c) || c == ',' ||
            c == '.'))
        {
            // Under the fr-FR culture, dots become commas; assigning Text fires this handler
            // again, which raises ValueChange for the rewritten text.
            if (NumericTextBox.Text.Contains(".") &&
                Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
                NumericTextBox.Text = NumericTextBox.Text.Replace('.', ',');

            ValueChange?.Invoke(this, e);
        }
        else
        {
            // Dropping the last character undoes a typed invalid key; the assignment re-enters
            // this handler, so trimming repeats until only allowed characters remain.
            NumericTextBox.Text = NumericTextBox.Text.Remove(NumericTextBox.Text.Length - 1);
        }
    }
}
