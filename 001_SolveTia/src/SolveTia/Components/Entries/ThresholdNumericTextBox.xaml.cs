/*
 * Wraps a numeric entry and a unit label in a frame and exposes four bindable properties for
 * outside code to bind to. The constructor binds the inner entry's value, enabled state and
 * maximum, and the label's text, to those properties, with this control as the binding source.
 * Setting the properties from outside therefore flows through to the child controls. Value changes
 * in the inner entry are re-raised as a parameterless ValueChange event.
 */
using SolveTia.ViewModels.ParametersViewModels.ParametersVallatraBoxViewModels;
using Syncfusion.Maui.Inputs;
using System;

namespace SolveTia.Components.Entries;

public partial class ThresholdNumericTextBox : Frame
{
    //**********VARIABLES*********
    public static readonly BindableProperty EntryValueProperty = BindableProperty
        .Create("EntryValue",
        typeof(double),
        typeof(ThresholdVallatraBoxViewModel),
        null,
        BindingMode.TwoWay);

    public static readonly BindableProperty BoolProperty =
        BindableProperty.Create("Activate",
        typeof(bool),
        typeof(ThresholdVallatraBoxViewModel),
        defaultValue: null,
        BindingMode.TwoWay);

    public static readonly BindableProperty TextProperty =
        BindableProperty.Create("Unit",
        typeof(string),
        typeof(ThresholdVallatraBoxViewModel),
        defaultValue: null,
        BindingMode.TwoWay);

    public static readonly BindableProperty MaxiumumProperty =
        BindableProperty.Create("MaximumValue",
        typeof(double),
        typeof(ThresholdVallatraBoxViewModel),
        defaultValue: null,
        BindingMode.TwoWay);


    /// <summary>
    /// Backs the inner entry's Value through the binding set up in the constructor.
    /// </summary>
    public double EntryValue
    {
        get { return (double)GetValue(EntryValueProperty); }
        set { SetValue(EntryValueProperty, value); }
    }

    /// <summary>
    /// Drives the inner entry's IsEnabled, so setting it to false blocks input.
    /// </summary>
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

    /// <summary>
    /// Becomes the inner entry's Maximum, capping what the user can enter.
    /// </summary>
    public double MaximumValue
    {
        get { return (double)GetValue(MaxiumumProperty); }
        set { SetValue(MaxiumumProperty, value); }
    }

    public event EventHandler ValueChange;

    public ThresholdNumericTextBox()
    {
        // This must run before the bindings below, because NumericTextBox and TextUnit only exist
        // once the XAML is loaded.
        InitializeComponent();

        // Because source is this, the path resolves against this control's own properties and not
        // against its BindingContext.
        NumericTextBox.SetBinding(SfNumericEntry.ValueProperty, new Binding("EntryValue",
                                        BindingMode.Default,
                                        source: this));
        NumericTextBox.SetBinding(SfNumericEntry.IsEnabledProperty, new Binding("Activate",
                                       BindingMode.Default,
                                       source: this));

        NumericTextBox.SetBinding(SfNumericEntry.MaximumProperty, new Binding("MaximumValue",
                                BindingMode.Default,
                                source: this));

        TextUnit.SetBinding(Label.TextProperty, new Binding("Unit",
                               BindingMode.Default,
                               source: this));

        NumericTextBox.ValueChanged += NumericTextBox_ValueChanged;
    }

    private void NumericTextBox_ValueChanged(object? sender, NumericEntryValueChangedEventArgs e)
    {
        // The old and new values in e are dropped, so subscribers get only this control as sender
        // and EventArgs.Empty.
        ValueChange?.Invoke(this, EventArgs.Empty);
    }
}
