/*
 * Wraps a Syncfusion numeric entry and a unit label in a Frame, and exposes bindable properties
 * that a page sets or binds from outside. The constructor binds the inner entry and label to these
 * properties, using the control itself as the binding source. Edits in the entry are re-raised as
 * the parameterless ValueChange event. Finishing input unfocuses the entry and starts a
 * measurement through the shared counting-measure view model instance.
 */
using Syncfusion.Maui.Inputs;
using SolveTia.ViewModels.ConformityViewModels.ConformityVallatraLightsViewModels;

#pragma warning disable CS0108, CS0114
namespace SolveTia.Components.Entries;

public partial class ConformityCountRateSfNumericTextBox : Frame
{
	/// <summary>
	/// Backs Value, which the constructor binds to the inner entry's Value.
	/// </summary>
	public static readonly BindableProperty ValueProperty = BindableProperty.Create(
		nameof(Value), typeof(double), typeof(CountingMeasureConformityVallatraLightsViewModel), default(string), BindingMode.TwoWay);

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

	/// <summary>
	/// Backs Activate, which the constructor binds to the entry's IsEnabled, so false stops
	/// editing.
	/// </summary>
	public static readonly BindableProperty BoolProperty = BindableProperty.Create(
		nameof(Activate), typeof(bool), typeof(CountingMeasureConformityVallatraLightsViewModel), null, BindingMode.TwoWay);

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

	public static readonly BindableProperty UnitProperty = BindableProperty.Create(
		nameof(Unit), typeof(string), typeof(CountingMeasureConformityVallatraLightsViewModel), default(string), BindingMode.TwoWay);

	public string Unit
	{
		get
		{
			return (string)GetValue(UnitProperty);
		}
		set
		{
			SetValue(UnitProperty, value);
		}
	}



	public static readonly BindableProperty NumberProperty = BindableProperty.Create(
		nameof(NumberDigits), typeof(int), typeof(CountingMeasureConformityVallatraLightsViewModel), defaultBindingMode: BindingMode.TwoWay);

	public int NumberDigits
	{
		get
		{
			return (int)GetValue(NumberProperty);
		}
		set
		{
			SetValue(NumberProperty, value);
		}
	}

	/// <summary>
	/// Typed as object and handed unchanged to the entry's Minimum through the binding in the
	/// constructor.
	/// </summary>
	public static readonly BindableProperty MinimumValueProperty = BindableProperty.Create(
		nameof(Minimum), typeof(object), typeof(CountingMeasureConformityVallatraLightsViewModel), defaultBindingMode: BindingMode.TwoWay);

	public object Minimum
	{
		get
		{
			return (object)GetValue(MinimumValueProperty);
		}
		set
		{
			SetValue(MinimumValueProperty, value);
		}
	}

	/// <summary>
	/// Handed unchanged to the entry's Maximum, just as Minimum is handed to its Minimum.
	/// </summary>
	public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(
		nameof(Maximum), typeof(object), typeof(CountingMeasureConformityVallatraLightsViewModel), defaultBindingMode: BindingMode.TwoWay);

	public object Maximum
	{
		get
		{
			return (object)GetValue(MaximumValueProperty);
		}
		set
		{
			SetValue(MaximumValueProperty, value);
		}
	}

	// Déclaration des événements
	public event EventHandler? ValueChange;

	public ConformityCountRateSfNumericTextBox() {
		InitializeComponent();
		// Each binding takes this control as its source, so setting these properties from outside
		// reaches the inner entry and label.
		NumericTextBox.SetBinding(SfNumericEntry.ValueProperty, new Binding("Value", source: this));
		NumericTextBox.SetBinding(SfNumericEntry.IsEnabledProperty, new Binding("Activate", source: this));
		NumericTextBox.SetBinding(SfNumericEntry.MinimumProperty, new Binding("Minimum", source: this));
		NumericTextBox.SetBinding(SfNumericEntry.MaximumProperty, new Binding("Maximum", source: this));
		TextUnit.SetBinding(Label.TextProperty, new Binding("Unit", source: this));
		NumericTextBox.ValueChanged+= NumericTextBox_ValueChanged;
	}
	/// <summary>
	/// Passes EventArgs.Empty, so subscribers learn only that the number changed, not its old or
	/// new value.
	/// </summary>
	private void NumericTextBox_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e) {
		ValueChange?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Drops focus first, then sets the button text to the stop label before StartMesure runs, so
	/// the button reads stop while the measurement runs.
	/// </summary>
	private void NumericTextBox_Completed(object? sender, EventArgs e)
    {
        NumericTextBox.Unfocus();
        CountingMeasureConformityVallatraLightsViewModel.Instance.TextButtonMeasure = SolveTia.Resources.Strings.AppRes.stop_measurement;
        CountingMeasureConformityVallatraLightsViewModel.Instance.StartMesure();
    }
}
