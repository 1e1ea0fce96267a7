using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Not an EventArgs subclass; it wraps the widget, and the field is reached through it.
    /// </summary>
    internal class FormFieldEventArgs
    {
        /// <summary>
        /// Read from the widget on every access, so it always matches the widget's current Field.
        /// </summary>
        internal FormField FormField
        {
            get
            {
                return FormWidget.Field;
            }
        }

        internal FormWidget FormWidget { get; }

        internal FormFieldEventArgs(FormWidget formItem)
        {
            FormWidget = formItem;
        }
    }

    /// <summary>
    /// Provides data for the event raised when the focus of a form field changes.
    /// </summary>
    public class FormFieldFocusChangedEvenArgs : EventArgs
    {
        /// <summary>
        /// Gets the form field whose focus changed.
        /// </summary>
        public FormField FormField { get; }

        /// <summary>
        /// Gets a value indicating whether the form field has focus.
        /// </summary>
        public bool HasFocus { get; }

        /// <summary>
        /// Built only inside this assembly; handlers get a fixed field/focus pair that cannot be
        /// changed.
        /// </summary>
        internal FormFieldFocusChangedEvenArgs(FormField formField, bool hasFocus)
        {
            FormField = formField;
            HasFocus = hasFocus;
        }
    }

    /// <summary>
    /// Adds the old and new values to the standard property name, so listeners can compare without
    /// keeping their own copy.
    /// </summary>
    internal class FormFieldPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        internal object? OldValue { get; }

        internal object? NewValue { get; }

        internal FormFieldPropertyChangedEventArgs(string propertyName, object? oldValue, object? newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Provides data for the event raised when the value of a form field changes.
    /// </summary>
    public class FormFieldValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the form field whose value changed.
        /// </summary>
        public FormField FormField { get; }

        /// <summary>
        /// Gets the previous value.
        /// </summary>
        public object? OldValue { get; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public object? NewValue { get; }

        /// <summary>
        /// The values are typed as object, so handlers must cast to the field's value type.
        /// </summary>
        internal FormFieldValueChangedEventArgs(FormField formField, object? oldValue, object? newValue)
        {
            FormField = formField;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
