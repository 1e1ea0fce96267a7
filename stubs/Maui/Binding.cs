// Stand-in for Microsoft.Maui.Controls.Binding / BindingBase / IValueConverter and the binding engine (reflection + INotifyPropertyChanged).
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Microsoft.Maui.Controls
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        /// <summary>
        /// MAUI throws InvalidOperationException when a binding's settings are changed after it has
        /// been applied to a target; these stub properties can be changed at any time.
        /// </summary>
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public static readonly object DoNothing = new();

        public Binding() { }
        /// <summary>
        /// MAUI's constructor throws ArgumentNullException for a null path and ArgumentException
        /// for an empty or blank one; here such a path is accepted and binds to the source object
        /// itself.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    /// <summary>A binding applied to one target property: resolves the path, listens along it, writes back in TwoWay.</summary>
    internal sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        public readonly BindingBase Binding;
        readonly List<Action> unsubscribe = new();
        object leafOwner; string leafName; string leafIndex;
        bool applying, detached;

        public BindingExpression(BindableObject target, BindableProperty property, BindingBase binding)
        {
            this.target = target; this.property = property; Binding = binding;
        }

        Binding B => Binding as Binding;
        public bool UsesContext => B?.Source == null;
        public BindingMode Mode => Binding.Mode == BindingMode.Default ? property.DefaultBindingMode : Binding.Mode;

        object SourceRoot => B?.Source ?? (property == BindableObject.BindingContextProperty ? (target as Element)?.Parent?.BindingContext : target.BindingContext);

        public void Detach() { detached = true; Unsubscribe(); }

        void Unsubscribe() { foreach (var u in unsubscribe) u(); unsubscribe.Clear(); leafOwner = null; }

        public void Apply()
        {
            if (applying) return;
            applying = true; detached = false;
            try
            {
                Unsubscribe();
                bool found = Resolve(SourceRoot, out var value);
                if (Mode == BindingMode.OneWayToSource) { WriteBack(target.GetValue(property)); return; }
                object v;
                if (!found) v = Binding.FallbackValue ?? property.DefaultValue;
                else
                {
                    v = value;
                    var b = B;
                    if (b?.Converter != null) v = b.Converter.Convert(v, property.ReturnType, b.ConverterParameter, CultureInfo.CurrentCulture);
                    if (ReferenceEquals(v, Controls.Binding.DoNothing)) return;
                    if (v == null && Binding.TargetNullValue != null) v = Binding.TargetNullValue;
                    if (Binding.StringFormat != null && v != null) v = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, v);
                }
                // As MAUI: null cannot go to a non-nullable value type; the target keeps its value.
                bool nullToValueType = v == null && property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null;
                if (!nullToValueType && BindableObject.TryConvertTo(v, property.ReturnType, out var converted))
                    target.SetValueCore(property, converted, fromBinding: true);
                if (Mode == BindingMode.OneTime) Unsubscribe();
            }
            finally { applying = false; }
        }

        bool Resolve(object source, out object value)
        {
            value = null;
            if (source == null) return false;
            var path = B?.Path;
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".") { value = source; return true; }
            var cur = source;
            var parts = path.Trim().Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (cur == null) return false;
                string part = parts[i].Trim(), index = null;
                int br = part.IndexOf('[');
                if (br >= 0) { index = part.Substring(br + 1, part.IndexOf(']') - br - 1).Trim(); part = part.Substring(0, br).Trim(); }
                if (part.Length > 0)
                {
                    Listen(cur, part);
                    if (i == parts.Length - 1 && index == null) { leafOwner = cur; leafName = part; leafIndex = null; }
                    var pi = FindProperty(cur.GetType(), part);
                    if (pi == null) return false;
                    cur = pi.GetValue(cur);
                }
                if (index != null)
                {
                    if (cur == null) return false;
                    Listen(cur, "Item[]");
                    if (i == parts.Length - 1) { leafOwner = cur; leafName = null; leafIndex = index; }
                    if (!TryIndex(cur, index, out cur)) return false;
                }
            }
            value = cur;
            return true;
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var pi = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null && pi.GetIndexParameters().Length == 0) return pi;
            }
            return null;
        }

        static PropertyInfo FindIndexer(Type t) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.GetIndexParameters().Length == 1 && p.GetIndexParameters()[0].ParameterType != typeof(int))
            ?? t.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.GetIndexParameters().Length == 1);

        static bool TryIndex(object obj, string index, out object value)
        {
            value = null;
            if (obj is IList list && int.TryParse(index, out var n)) { if (n < 0 || n >= list.Count) return false; value = list[n]; return true; }
            var ip = FindIndexer(obj.GetType());
            if (ip == null || !BindableObject.TryConvertTo(index, ip.GetIndexParameters()[0].ParameterType, out var key)) return false;
            try { value = ip.GetValue(obj, new[] { key }); return true; }
            catch (TargetInvocationException) { return false; }
        }

        void Listen(object obj, string name)
        {
            if (obj is INotifyPropertyChanged npc)
            {
                PropertyChangedEventHandler h = (s, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || name == "Item[]" && e.PropertyName.StartsWith("Item")) SourceChanged();
                };
                npc.PropertyChanged += h;
                unsubscribe.Add(() => npc.PropertyChanged -= h);
            }
            if (name == "Item[]" && obj is INotifyCollectionChanged ncc)
            {
                NotifyCollectionChangedEventHandler h = (s, e) => SourceChanged();
                ncc.CollectionChanged += h;
                unsubscribe.Add(() => ncc.CollectionChanged -= h);
            }
        }

        void SourceChanged()
        {
            if (detached || Mode == BindingMode.OneWayToSource) return;
            var d = target.Dispatcher;
            if (d != null && d.IsDispatchRequired)
            {
                try { d.Dispatch(() => { if (!detached) Apply(); }); return; }
                catch (InvalidOperationException) { } // no main loop (e.g. tests): apply on this thread
            }
            Apply();
        }

        /// <summary>TwoWay / OneWayToSource: writes the target's new value back to the source.</summary>
        public void WriteBack(object value)
        {
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource || leafOwner == null || applying && mode != BindingMode.OneWayToSource) return;
            var b = B;
            if (leafName != null)
            {
                var pi = FindProperty(leafOwner.GetType(), leafName);
                if (pi == null || !pi.CanWrite || pi.SetMethod?.IsPublic != true) return;
                value = target.GetValue(property); // as MAUI: the target's value as it is now (a handler may have changed it meanwhile)
                if (b?.Converter != null) value = b.Converter.ConvertBack(value, pi.PropertyType, b.ConverterParameter, CultureInfo.CurrentCulture);
                // as MAUI: a text goes back to a number in the current culture ("1,5" in French)
                if (value is string s && s.Length > 0 && Type.GetTypeCode(Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType) is >= TypeCode.SByte and <= TypeCode.Decimal)
                    try { value = System.Convert.ChangeType(s, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType, CultureInfo.CurrentCulture); } catch (Exception e) when (e is FormatException or OverflowException) { return; }
                if (ReferenceEquals(value, Controls.Binding.DoNothing) || !BindableObject.TryConvertTo(value, pi.PropertyType, out var v)) return;
                pi.SetValue(leafOwner, v);
            }
            else if (leafIndex != null)
            {
                if (leafOwner is IList list && int.TryParse(leafIndex, out var n) && n >= 0 && n < list.Count) { list[n] = value; return; }
                var ip = FindIndexer(leafOwner.GetType());
                if (ip == null || !ip.CanWrite) return;
                if (BindableObject.TryConvertTo(leafIndex, ip.GetIndexParameters()[0].ParameterType, out var key) && BindableObject.TryConvertTo(value, ip.PropertyType, out var v))
                    ip.SetValue(leafOwner, v, new[] { key });
            }
        }
    }
}
