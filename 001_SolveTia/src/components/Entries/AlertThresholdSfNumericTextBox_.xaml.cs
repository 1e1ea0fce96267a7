/*
 * A framed input control whose float value, enabled flag and unit text are bindable properties,
 * bound in the constructor to an inner numeric text box and a unit label. While the user types,
 * the text-changed handler drops a rejected last character, turns dots into commas under the
 * French culture, and then raises ValueChange on the main thread.
 */
using CommunityToolkit.Maui.Behaviors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Syncfusion.Maui.Inputs;

namespace SolveTia.Components.Entries;

public partial class AlertThresholdSfNumericTextBox : Frame
{
	/// <summary>
	/// Two-way by default, so text accepted in the box flows back to whatever source is bound to
	/// EntryValue.
	/// </summary>
	public static readonly BindableProperty EntryValueProperty =
		BindableProperty.Create(nameof(EntryValue), typeof(float), typeof(ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.AlertThresholdRiumboxOldViewModel), defaultBindingMode: BindingMode.TwoWay);

	public static readonly BindableProperty BoolProperty =
		BindableProperty.Create(nameof(Activate), typeof(bool), typeof(ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.AlertThresholdRiumboxOldViewModel));

	public static readonly BindableProperty TextProperty =
		BindableProperty.Create(nameof(Unit), typeof(string), typeof(ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.AlertThresholdRiumboxOldViewModel));

    public static readonly BindableProperty MaxiumumProperty =
        BindableProperty.Create("MaximumValue", typeof(double), typeof(ViewModels.ParametersViewModels.ParametersVallatraBoxOldViewModels.AlertThresholdRiumboxOldViewModel));


	public float EntryValue
    {
        get => (float)GetValue(EntryValueProperty);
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

	public event EventHandler ValueChange;

	public AlertThresholdSfNumericTextBox()
	{
		InitializeComponent();
		// The box's string text is bound to a float, so the binding converts between the two.
		NumericTextBox.SetBinding(Entry.TextProperty, new Binding(nameof(EntryValue), source: this));
		NumericTextBox.SetBinding(Entry.IsEnabledProperty,new Binding(nameof(Activate),source: this));
		TextUnit.SetBinding(Label.TextProperty,new Binding(nameof(Unit),source:this));
	}

	private void NumericTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
	{
		// An empty string passes this check, so clearing the box still raises ValueChange.
		if (NumericTextBox.Text.All(c => char.IsDigit(c) || c == ',' || c == '.'))
		{
			// Only the exact culture name "fr-FR" matches, so "3.5" becomes "3,5" there. Setting
			// Text raises this handler again for the new text.
			if (NumericTextBox.Text.Contains('.') && Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
			{
				NumericTextBox.Text = NumericTextBox.Text.Replace('.', ',');
			}

			// Vérification une fois la valeur transmise au view model par la liaison
			Device.BeginInvokeOnMainThread(() => ValueChange?.Invoke(this, e));
		}
		else
		{
			    // Only the last character is dropped, so "12a" becomes "12".
			    NumericTextBox.Text = NumericTextBox.Text.Remove(NumericTextBox.Text.Length - 1);
		}

    }

}
