/*
 * Wraps a numeric entry and a unit label in a Frame. It exposes Value, Activate, Unit, Minimum and
 * Maximum as bindable properties, which the constructor binds to the inner entry's text, enabled
 * state and bounds, and to the label's text. Each binding names the property and uses this control
 * as its source, so callers set these properties, often through XAML bindings, and the inner
 * controls follow them. A text-changed handler caps input made only of digits at 255.
 */
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Inputs;

namespace SolveTia.Components.Entries
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetectionLimitSfNumericTextBox : Frame
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value),
            typeof(double),
            typeof(DetectionLimitSfNumericTextBox),
            null,
            BindingMode.TwoWay);

        public DetectionLimitSfNumericTextBox()
        {
            InitializeComponent();

            // The binding paths are the CLR property names, not the BindableProperty field names,
            // so BoolProperty is reached through "Activate" and TextProperty through "Unit";
            // renaming a property without its path string breaks that binding without any error.
            this.NumericTextBox.SetBinding(Entry.TextProperty, new Binding("Value", source: this));
            this.NumericTextBox.SetBinding(VisualElement.IsEnabledProperty, new Binding("Activate", source: this));
            this.NumericTextBox.SetBinding(SfNumericEntry.MinimumProperty, new Binding("Minimum", source: this));
            this.NumericTextBox.SetBinding(SfNumericEntry.MaximumProperty, new Binding("Maximum", source: this));

            this.TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", source: this));
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly BindableProperty BoolProperty = BindableProperty.Create(
            nameof(Activate),
            typeof(bool),
            typeof(DetectionLimitSfNumericTextBox),
            null,
            BindingMode.TwoWay);

        public bool Activate
        {
            get => (bool)GetValue(BoolProperty);
            set => SetValue(BoolProperty, value);
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Unit),
            typeof(string),
            typeof(DetectionLimitSfNumericTextBox),
            null,
            BindingMode.TwoWay);

        public string Unit
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(
            nameof(Minimum),
            typeof(object),
            typeof(DetectionLimitSfNumericTextBox),
            null,
            BindingMode.TwoWay);

        public object Minimum
        {
            get => GetValue(MinimumValueProperty);
            set => SetValue(MinimumValueProperty, value);
        }

        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(
            nameof(Maximum),
            typeof(object),
            typeof(DetectionLimitSfNumericTextBox),
            null,
            BindingMode.TwoWay);

        public object Maximum
        {
            get => GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        private void NumericTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var numEntryBox = sender as Entry;
            // Only text made entirely of the digits 0 to 9 passes, so text holding signs,
            // separators or letters is left as typed here.
            var myReg = new System.Text.RegularExpressions.Regex(@"^[0-9]*$");
            if (numEntryBox != null)
                if (numEntryBox.Text != "" &&
                    myReg.IsMatch(numEntryBox.Text) &&
                    (!numEntryBox.Text.Contains(',') && !numEntryBox.Text.Contains('.')))
                {
                    // Digit strings too large for an int fail TryParse and become int.MaxValue, so
                    // they are capped like any other value over 255; for example "300" becomes
                    // "255", and "99999999999" also becomes "255".
                    var number = int.TryParse(numEntryBox.Text, out var parsed) ? parsed : int.MaxValue;
                    switch (number)
                    {
                        case < 0:
                            NumericTextBox.Text = 1.ToString();
                            break;
                        // Writing "255" back gives text inside the range, so if that write raises
                        // this handler again, no case matches and it stops there.
                        case > 255:
                            NumericTextBox.Text = 255.ToString();
                            break;
                    }
                }
        }
    }
}
