// Stand-in for Syncfusion.Maui.Inputs (SfNumericEntry, SfComboBox, SfMaskedEntry and their args/enums), headless.
using System.Collections;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Inputs
{
    public enum ValueChangeMode { OnLostFocus, OnKeyFocus }

    public class NumericEntryValueChangedEventArgs : EventArgs
    {
        public NumericEntryValueChangedEventArgs(double? newValue, double? oldValue) { NewValue = newValue; OldValue = oldValue; }
        public double? NewValue { get; }
        public double? OldValue { get; }
    }

    /// <summary>A number box: Value is clamped to [Minimum, Maximum]; a change raises ValueChanged at once (no keyboard here).</summary>
    public class SfNumericEntry : View
    {
        public static readonly BindableProperty ValueProperty = BP.Create<SfNumericEntry, double?>(nameof(Value), null, BindingMode.TwoWay,
            (b, o, n) => ((SfNumericEntry)b).ValueChanged?.Invoke(b, new NumericEntryValueChangedEventArgs((double?)n, (double?)o)),
            (b, v) => ((SfNumericEntry)b).Clamp((double?)v));
        public static readonly BindableProperty MinimumProperty = BP.Create<SfNumericEntry, double>(nameof(Minimum), double.MinValue);
        public static readonly BindableProperty MaximumProperty = BP.Create<SfNumericEntry, double>(nameof(Maximum), double.MaxValue);
        /// <summary>
        /// ValueChangeMode is stored but never read; ValueChanged fires on every Value change,
        /// whereas Syncfusion waits for focus to be lost in OnLostFocus mode.
        /// </summary>
        public static readonly BindableProperty ValueChangeModeProperty = BP.Create<SfNumericEntry, ValueChangeMode>(nameof(ValueChangeMode));
        /// <summary>
        /// CustomFormat is never applied because no text is shown in this stub.
        /// </summary>
        public static readonly BindableProperty CustomFormatProperty = BP.Create<SfNumericEntry, string>(nameof(CustomFormat));
        public static readonly BindableProperty AllowNullProperty = BP.Create<SfNumericEntry, bool>(nameof(AllowNull), true);
        public static readonly BindableProperty IsEditableProperty = BP.Create<SfNumericEntry, bool>(nameof(IsEditable), true);
        public static readonly BindableProperty ShowClearButtonProperty = BP.Create<SfNumericEntry, bool>(nameof(ShowClearButton), true);
        public static readonly BindableProperty FontFamilyProperty = BP.Create<SfNumericEntry, string>(nameof(FontFamily));
        public static readonly BindableProperty FontSizeProperty = BP.Create<SfNumericEntry, double>(nameof(FontSize), 14d);
        public static readonly BindableProperty TextColorProperty = BP.Create<SfNumericEntry, Color>(nameof(TextColor));
        public static readonly BindableProperty StrokeProperty = BP.Create<SfNumericEntry, Brush>(nameof(Stroke));

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public ValueChangeMode ValueChangeMode { get => (ValueChangeMode)GetValue(ValueChangeModeProperty); set => SetValue(ValueChangeModeProperty, value); }
        public string CustomFormat { get => (string)GetValue(CustomFormatProperty); set => SetValue(CustomFormatProperty, value); }
        public bool AllowNull { get => (bool)GetValue(AllowNullProperty); set => SetValue(AllowNullProperty, value); }
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }

        public event EventHandler<NumericEntryValueChangedEventArgs> ValueChanged;

        double? Clamp(double? v)
        {
            if (v is not double d || Minimum > Maximum) return v;
            return Math.Clamp(d, Minimum, Maximum);
        }
    }

    public enum ComboBoxSelectionMode { Single, Multiple }
    public enum ComboBoxTextSearchMode { StartsWith, Contains }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IList<object> added, IList<object> removed) { AddedItems = added; RemovedItems = removed; }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    /// <summary>A drop-down list: SelectedIndex/SelectedItem pick an item (Text follows it); Text can also be typed when IsEditable.</summary>
    public class SfComboBox : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BP.Create<SfComboBox, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty SelectedItemProperty = BP.Create<SfComboBox, object>(nameof(SelectedItem), null, BindingMode.TwoWay,
            (b, o, n) => ((SfComboBox)b).OnSelectedItem(o, n));
        public static readonly BindableProperty SelectedIndexProperty = BP.Create<SfComboBox, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay,
            (b, o, n) => ((SfComboBox)b).OnSelectedIndex((int)n));
        public static readonly BindableProperty TextProperty = BP.Create<SfComboBox, string>(nameof(Text), "", BindingMode.TwoWay);
        public static readonly BindableProperty DisplayMemberPathProperty = BP.Create<SfComboBox, string>(nameof(DisplayMemberPath));
        public static readonly BindableProperty SelectedValuePathProperty = BP.Create<SfComboBox, string>(nameof(SelectedValuePath));
        public static readonly BindableProperty IsEditableProperty = BP.Create<SfComboBox, bool>(nameof(IsEditable));
        /// <summary>
        /// IsFilteringEnabled and TextSearchMode are stored only; typed Text never filters or
        /// selects items here, while Syncfusion filters the drop-down list as text is typed.
        /// </summary>
        public static readonly BindableProperty IsFilteringEnabledProperty = BP.Create<SfComboBox, bool>(nameof(IsFilteringEnabled));
        public static readonly BindableProperty IsClearButtonVisibleProperty = BP.Create<SfComboBox, bool>(nameof(IsClearButtonVisible), true);
        /// <summary>
        /// Multiple selection mode is ignored in this stub, which keeps a single SelectedItem only;
        /// Syncfusion tracks a set of selected items in that mode.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty = BP.Create<SfComboBox, ComboBoxSelectionMode>(nameof(SelectionMode));
        public static readonly BindableProperty TextSearchModeProperty = BP.Create<SfComboBox, ComboBoxTextSearchMode>(nameof(TextSearchMode));
        public static readonly BindableProperty MaxDropDownHeightProperty = BP.Create<SfComboBox, double>(nameof(MaxDropDownHeight), 400d);
        public static readonly BindableProperty DropDownIconColorProperty = BP.Create<SfComboBox, Color>(nameof(DropDownIconColor));
        public static readonly BindableProperty StrokeProperty = BP.Create<SfComboBox, Brush>(nameof(Stroke));
        public static readonly BindableProperty TextColorProperty = BP.Create<SfComboBox, Color>(nameof(TextColor));
        public static readonly BindableProperty FontFamilyProperty = BP.Create<SfComboBox, string>(nameof(FontFamily));
        public static readonly BindableProperty FontSizeProperty = BP.Create<SfComboBox, double>(nameof(FontSize), 14d);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public string SelectedValuePath { get => (string)GetValue(SelectedValuePathProperty); set => SetValue(SelectedValuePathProperty, value); }
        public object SelectedValue => Items.Read(SelectedItem, SelectedValuePath);
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        public bool IsFilteringEnabled { get => (bool)GetValue(IsFilteringEnabledProperty); set => SetValue(IsFilteringEnabledProperty, value); }
        public bool IsClearButtonVisible { get => (bool)GetValue(IsClearButtonVisibleProperty); set => SetValue(IsClearButtonVisibleProperty, value); }
        public ComboBoxSelectionMode SelectionMode { get => (ComboBoxSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public ComboBoxTextSearchMode TextSearchMode { get => (ComboBoxTextSearchMode)GetValue(TextSearchModeProperty); set => SetValue(TextSearchModeProperty, value); }
        public double MaxDropDownHeight { get => (double)GetValue(MaxDropDownHeightProperty); set => SetValue(MaxDropDownHeightProperty, value); }
        public Color DropDownIconColor { get => (Color)GetValue(DropDownIconColorProperty); set => SetValue(DropDownIconColorProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler Completed;

        /// <summary>Headless "enter" in the editable text.</summary>
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);

        void OnSelectedIndex(int i)
        {
            var items = Items.List(ItemsSource);
            SelectedItem = i >= 0 && i < items.Count ? items[i] : null;
        }

        void OnSelectedItem(object old, object item)
        {
            SelectedIndex = Items.List(ItemsSource).IndexOf(item);
            Text = Items.Read(item, DisplayMemberPath)?.ToString() ?? "";
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item == null ? new List<object>() : new List<object> { item },
                old == null ? new List<object>() : new List<object> { old }));
        }
    }

    public enum MaskedEntryMaskType { Simple, RegEx }
    public enum MaskedEntryMaskFormat { IncludePromptAndLiterals, IncludePrompt, IncludeLiterals, ExcludePromptAndLiterals }

    /// <summary>A masked text box: Value is what was typed (no mask applied here).</summary>
    public class SfMaskedEntry : View
    {
        public static readonly BindableProperty ValueProperty = BP.Create<SfMaskedEntry, object>(nameof(Value), null, BindingMode.TwoWay);
        /// <summary>
        /// Mask, MaskType and ValueMaskFormat are stored but never applied, so Value keeps the
        /// typed text as it is, unlike Syncfusion, which checks input against the mask and formats
        /// Value accordingly.
        /// </summary>
        public static readonly BindableProperty MaskProperty = BP.Create<SfMaskedEntry, string>(nameof(Mask));
        public static readonly BindableProperty MaskTypeProperty = BP.Create<SfMaskedEntry, MaskedEntryMaskType>(nameof(MaskType));
        public static readonly BindableProperty ValueMaskFormatProperty = BP.Create<SfMaskedEntry, MaskedEntryMaskFormat>(nameof(ValueMaskFormat));
        public static readonly BindableProperty PlaceholderColorProperty = BP.Create<SfMaskedEntry, Color>(nameof(PlaceholderColor));
        public static readonly BindableProperty TextColorProperty = BP.Create<SfMaskedEntry, Color>(nameof(TextColor));
        public static readonly BindableProperty FontFamilyProperty = BP.Create<SfMaskedEntry, string>(nameof(FontFamily));
        public static readonly BindableProperty FontSizeProperty = BP.Create<SfMaskedEntry, double>(nameof(FontSize), 14d);

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
        public MaskedEntryMaskType MaskType { get => (MaskedEntryMaskType)GetValue(MaskTypeProperty); set => SetValue(MaskTypeProperty, value); }
        public MaskedEntryMaskFormat ValueMaskFormat { get => (MaskedEntryMaskFormat)GetValue(ValueMaskFormatProperty); set => SetValue(ValueMaskFormatProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }
}
