// Stand-in for Microsoft.Maui.Controls.BindableObject / BindableProperty (headless, plain dictionaries).
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public static readonly object UnsetValue = new();

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; }
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal ValidateValueDelegate ValidateValue;
        internal CoerceValueDelegate CoerceValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        /// <summary>
        /// MAUI throws ArgumentNullException when the property name, return type or declaring type
        /// is null; this stub checks none of them.
        /// </summary>
        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingMode mode, bool readOnly)
        {
            PropertyName = name; ReturnType = returnType; DeclaringType = declaringType; IsReadOnly = readOnly;
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            // A null default for a value type becomes default(T), as MAUI does.
            DefaultValue = defaultValue == null && returnType.IsValueType ? Activator.CreateInstance(returnType)
                : BindableObject.TryConvertTo(defaultValue, returnType, out var d) ? d : defaultValue;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, false)
            { ValidateValue = validateValue, PropertyChanged = propertyChanged, PropertyChanging = propertyChanging, CoerceValue = coerceValue, DefaultValueCreator = defaultValueCreator };

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

        internal static BindableProperty CreateReadOnlyCore(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingPropertyChangedDelegate propertyChanged = null)
            => new(propertyName, returnType, declaringType, defaultValue, BindingMode.OneWayToSource, true) { PropertyChanged = propertyChanged };

        public override string ToString() => PropertyName;
    }

    public partial class BindableObject : INotifyPropertyChanged
    {
        sealed class Slot { public object Value; public bool IsSet; public BindingExpression Binding; }
        readonly Dictionary<BindableProperty, Slot> slots = new();
        bool bindingContextSet; // explicitly set (not inherited from the parent)

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.BindingContextChangedCore());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set { bindingContextSet = true; SetValue(BindingContextProperty, value); }
        }

        /// <summary>Sets the BindingContext as inherited from a parent: ignored when the context was set on this object.</summary>
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable.bindingContextSet || bindable.slots.TryGetValue(BindingContextProperty, out var s) && s.Binding != null) return;
            bindable.SetValueCore(BindingContextProperty, value, fromBinding: false);
        }

        void BindingContextChangedCore()
        {
            foreach (var s in slots.Values.ToArray())
                if (s.Binding != null && s.Binding.UsesContext) s.Binding.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        public object GetValue(BindableProperty property)
        {
            if (slots.TryGetValue(property, out var s) && s.IsSet) return s.Value;
            if (property.DefaultValueCreator != null)
            {
                var v = property.DefaultValueCreator(this);
                GetSlot(property).Value = v; slots[property].IsSet = true;
                return v;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property) => slots.TryGetValue(property, out var s) && s.IsSet;

        /// <summary>
        /// MAUI throws InvalidOperationException when SetValue is given a read-only property; this
        /// stub ignores IsReadOnly and stores the value like any other.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (property == BindingContextProperty) bindingContextSet = true;
            var slot = slots.TryGetValue(property, out var s) ? s : null;
            if (slot?.Binding != null)
            {
                var mode = slot.Binding.Mode;
                if (mode == BindingMode.OneWay || mode == BindingMode.OneTime) { slot.Binding.Detach(); slot.Binding = null; }
            }
            SetValueCore(property, value, fromBinding: false);
        }

        Slot GetSlot(BindableProperty p) { if (!slots.TryGetValue(p, out var s)) slots[p] = s = new Slot(); return s; }

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
        {
            value = ConvertTo(value, property.ReturnType);
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);
            var slot = GetSlot(property);
            var old = slot.IsSet ? slot.Value : GetValue(property);
            bool same = Equals(old, value);
            if (!same)
            {
                property.PropertyChanging?.Invoke(this, old, value);
                OnPropertyChanging(property.PropertyName);
            }
            slot.Value = value; slot.IsSet = true;
            if (same) return;
            if (!fromBinding && slot.Binding != null) slot.Binding.WriteBack(value); // as MAUI: the source first, then the change events
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        public void ClearValue(BindableProperty property)
        {
            if (!slots.TryGetValue(property, out var s) || !s.IsSet) return;
            if (property == BindingContextProperty) bindingContextSet = false;
            var old = s.Value; s.IsSet = false; s.Value = null;
            var now = GetValue(property);
            if (Equals(old, now)) return;
            property.PropertyChanging?.Invoke(this, old, now);
            property.PropertyChanged?.Invoke(this, old, now);
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var slot = GetSlot(targetProperty);
            slot.Binding?.Detach();
            if (targetProperty == BindingContextProperty) bindingContextSet = true;
            slot.Binding = new BindingExpression(this, targetProperty, binding);
            slot.Binding.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (slots.TryGetValue(property, out var s) && s.Binding != null) { s.Binding.Detach(); s.Binding = null; }
        }

        /// <summary>The binding set on a property (null if none).</summary>
        public BindingBase GetBinding(BindableProperty property) => slots.TryGetValue(property, out var s) ? s.Binding?.Binding : null;

        internal IEnumerable<BindableProperty> SetProperties => slots.Where(kv => kv.Value.IsSet).Select(kv => kv.Key);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public void UnapplyBindings()
        {
            foreach (var s in slots.Values) s.Binding?.Detach();
        }

        public void ApplyBindings()
        {
            foreach (var s in slots.Values.ToArray()) s.Binding?.Apply();
        }

        /// <summary>Converts a value to a property type as MAUI does on set: null → default, numbers, implicit operators, enums, strings.</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (type == null || type == typeof(object)) return value;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value)) return value;
            var vt = value.GetType();
            var op = FindImplicit(t, vt, t) ?? FindImplicit(vt, vt, t);
            if (op != null) return op.Invoke(null, new[] { value });
            if (t.IsEnum)
            {
                if (value is string es) return Enum.Parse(t, es.Trim(), true);
                if (value is IConvertible) return Enum.ToObject(t, value);
            }
            if (t == typeof(string)) return value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
            if (value is string && (t.IsPrimitive || t == typeof(decimal)))
            {
                if (value is string s2 && string.IsNullOrWhiteSpace(s2)) return Activator.CreateInstance(t);
                return Convert.ChangeType(value, t, value is string ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
            }
            if (value is IConvertible && (t.IsPrimitive || t == typeof(decimal) || t == typeof(DateTime)))
                return Convert.ChangeType(value, t, CultureInfo.CurrentCulture);
            var conv = TypeDescriptor.GetConverter(t);
            if (conv.CanConvertFrom(vt)) return conv.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            throw new ArgumentException($"Value of type {vt} is not assignable to {type}.");
        }

        static MethodInfo FindImplicit(Type owner, Type from, Type to)
        {
            foreach (var m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
                if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters() is { Length: 1 } ps && ps[0].ParameterType.IsAssignableFrom(from)) return m;
            return null;
        }

        /// <summary>Like ConvertTo, but returns false instead of throwing.</summary>
        internal static bool TryConvertTo(object value, Type type, out object result)
        {
            try { result = ConvertTo(value, type); return true; }
            catch (Exception e) when (e is ArgumentException or FormatException or InvalidCastException or OverflowException or NotSupportedException) { result = null; return false; }
        }
    }
}
