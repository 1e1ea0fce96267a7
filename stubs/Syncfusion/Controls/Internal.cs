// Stand-in helpers shared by the Syncfusion MAUI control stand-ins (not a Syncfusion type): bindable-property creation and item realisation.
using System.Collections;
using System.Collections.Specialized;

namespace Syncfusion.Maui.StandIn
{
    internal static class BP
    {
        public static BindableProperty Create<TOwner, T>(string name, object defaultValue = null, BindingMode mode = BindingMode.OneWay,
            BindableProperty.BindingPropertyChangedDelegate changed = null, BindableProperty.CoerceValueDelegate coerce = null)
            => BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue, mode, propertyChanged: changed, coerceValue: coerce);
    }

    internal static class Items
    {
        /// <summary>Builds the view of one item from a template (or a selector), with the item as its BindingContext.</summary>
        public static Element Realise(Element owner, DataTemplate template, object item)
        {
            var t = template is DataTemplateSelector sel ? sel.SelectTemplate(item, owner) : template;
            var view = t?.CreateContent() as Element ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Parent = owner;
            return view;
        }

        /// <summary>Calls <paramref name="changed"/> when the collection changes (and stops watching the previous one).</summary>
        public static void Watch(object oldSource, object newSource, NotifyCollectionChangedEventHandler changed)
        {
            if (oldSource is INotifyCollectionChanged o) o.CollectionChanged -= changed;
            if (newSource is INotifyCollectionChanged n) n.CollectionChanged += changed;
        }

        public static object Read(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path)) return item;
            foreach (var part in path.Split('.'))
            {
                if (item == null) return null;
                item = item.GetType().GetProperty(part)?.GetValue(item);
            }
            return item;
        }

        public static List<object> List(object source) => source is IEnumerable e ? e.Cast<object>().ToList() : new List<object>();
    }
}
