// Stand-in for MAUI ResourceDictionary, Style/Setter, VisualStateManager & co and DependencyService (headless).
using System.Collections;
using System.Collections.ObjectModel;

namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new();
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();
        /// <summary>
        /// Source is only stored here and loads nothing. In MAUI, setting it fills the dictionary
        /// from that XAML file.
        /// </summary>
        public Uri Source { get; set; }

        public object this[string key]
        {
            get => TryGetValue(key, out var v) ? v : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => inner[key] = value;
        }
        public void Add(string key, object value) => inner.Add(key, value);
        /// <summary>An implicit style: keyed by its TargetType's full name.</summary>
        public void Add(Style style) => inner[style.TargetType.FullName] = style;
        public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);
        public bool ContainsKey(string key) => TryGetValue(key, out _);
        public bool Remove(string key) => inner.Remove(key);
        public bool TryGetValue(string key, out object value)
        {
            if (inner.TryGetValue(key, out value)) return true;
            foreach (var m in MergedDictionaries.Reverse()) if (m.TryGetValue(key, out value)) return true;
            return false;
        }
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Clear() => inner.Clear();
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => inner.Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Remove(item);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty(nameof(Value))]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null) return;
            if (TargetName != null && target is Element e) target = e.FindByName(TargetName) as BindableObject ?? target;
            if (Value is BindingBase b) target.SetBinding(Property, b);
            else target.SetValue(Property, Value);
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        /// <summary>
        /// BaseResourceKey is only stored in this stub, and ApplyTo follows BasedOn alone. MAUI
        /// also resolves a base style through this resource key.
        /// </summary>
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        /// <summary>Applies BasedOn's setters, then this style's.</summary>
        internal void ApplyTo(BindableObject target)
        {
            BasedOn?.ApplyTo(target);
            foreach (var s in Setters) s.Apply(target);
        }
    }

    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Type TargetType { get; set; }
    }

    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    public sealed class VisualStateGroupList : Collection<VisualStateGroup>
    {
        public VisualStateGroupList() { }
        /// <summary>
        /// The isDefault argument is ignored in this stub.
        /// </summary>
        public VisualStateGroupList(bool isDefault) { }
    }

    public static class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualStateManager), null,
            defaultValueCreator: _ => new VisualStateGroupList());

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);
        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) => visualElement.SetValue(VisualStateGroupsProperty, value);
        public static bool HasVisualStateGroups(VisualElement element) => element.IsSet(VisualStateGroupsProperty) && GetVisualStateGroups(element).Count > 0;

        /// <summary>Moves the group that has a state of this name to it and applies that state's setters.</summary>
        public static bool GoToState(VisualElement visualElement, string name)
        {
            // The setter values of the state being left stay on the element here. MAUI removes
            // them before it applies the new state's setters.
            if (!visualElement.IsSet(VisualStateGroupsProperty)) return false;
            foreach (var g in GetVisualStateGroups(visualElement))
            {
                var state = g.States.FirstOrDefault(s => s.Name == name);
                if (state == null) continue;
                if (g.CurrentState == state) return true;
                g.CurrentState = state;
                foreach (var s in state.Setters) s.Apply(visualElement);
                return true;
            }
            return false;
        }

        public static class CommonStates
        {
            public const string Normal = "Normal";
            public const string Disabled = "Disabled";
            public const string Focused = "Focused";
            public const string Selected = "Selected";
            public const string PointerOver = "PointerOver";
        }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    /// <summary>A plain registry: Register/RegisterSingleton, then Get returns the one instance (or a new one).</summary>
    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> types = new();
        static readonly Dictionary<Type, object> instances = new();

        public static void Register<T>() where T : class => Register<T, T>();
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (types) types[typeof(T)] = typeof(TImpl); }
        public static void RegisterSingleton<T>(T instance) where T : class { lock (types) instances[typeof(T)] = instance; }

        /// <summary>
        /// Only types passed to Register or RegisterSingleton are found here. MAUI also picks up
        /// implementations declared through its Dependency attribute.
        /// </summary>
        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (types)
            {
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && instances.TryGetValue(typeof(T), out var o)) return (T)o;
                var impl = types.TryGetValue(typeof(T), out var t) ? t : types.Values.FirstOrDefault(typeof(T).IsAssignableFrom);
                if (impl == null) return null;
                var created = (T)Activator.CreateInstance(impl);
                if (fetchTarget == DependencyFetchTarget.GlobalInstance) instances[typeof(T)] = created;
                return created;
            }
        }
    }
}
