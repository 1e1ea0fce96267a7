// Stand-in for Syncfusion.Maui.ListView (SfListView, ItemTappedEventArgs, SelectionMode), headless: the items are realised into children.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.ListView
{
    public enum SelectionMode { None, Single, SingleDeselect, Multiple }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object dataItem) => DataItem = dataItem;
        public object DataItem { get; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(IList<object> added, IList<object> removed) { AddedItems = added; RemovedItems = removed; }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    /// <summary>A list: each item of ItemsSource becomes a child built from ItemTemplate, rebuilt when the collection changes.</summary>
    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BP.Create<SfListView, IEnumerable>(nameof(ItemsSource),
            changed: (b, o, n) => ((SfListView)b).OnItemsSource(o, n));
        public static readonly BindableProperty ItemTemplateProperty = BP.Create<SfListView, DataTemplate>(nameof(ItemTemplate),
            changed: (b, o, n) => ((SfListView)b).Realise());
        public static readonly BindableProperty SelectedItemProperty = BP.Create<SfListView, object>(nameof(SelectedItem), null, BindingMode.TwoWay,
            (b, o, n) => ((SfListView)b).OnSelectedItem(o, n));
        public static readonly BindableProperty SelectionModeProperty = BP.Create<SfListView, SelectionMode>(nameof(SelectionMode), SelectionMode.Single);
        /// <summary>
        /// IsStickyGroupHeader, IsStickyFooter, IsScrollingEnabled and ScrollBarVisibility only
        /// hold their values here and nothing reads them, whereas in SfListView they change how
        /// headers, footers and scrolling behave.
        /// </summary>
        public static readonly BindableProperty IsStickyGroupHeaderProperty = BP.Create<SfListView, bool>(nameof(IsStickyGroupHeader));
        public static readonly BindableProperty IsStickyFooterProperty = BP.Create<SfListView, bool>(nameof(IsStickyFooter));
        public static readonly BindableProperty IsScrollingEnabledProperty = BP.Create<SfListView, bool>(nameof(IsScrollingEnabled), true);
        public static readonly BindableProperty ScrollBarVisibilityProperty = BP.Create<SfListView, ScrollBarVisibility>(nameof(ScrollBarVisibility));

        readonly List<Element> children = new();

        public SfListView()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ObservableCollection<object> SelectedItems { get; }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public bool IsStickyGroupHeader { get => (bool)GetValue(IsStickyGroupHeaderProperty); set => SetValue(IsStickyGroupHeaderProperty, value); }
        public bool IsStickyFooter { get => (bool)GetValue(IsStickyFooterProperty); set => SetValue(IsStickyFooterProperty, value); }
        public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
        public ScrollBarVisibility ScrollBarVisibility { get => (ScrollBarVisibility)GetValue(ScrollBarVisibilityProperty); set => SetValue(ScrollBarVisibilityProperty, value); }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        /// <summary>Headless tap on an item: raises ItemTapped, then selects it (unless SelectionMode is None).</summary>
        public void SendItemTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            if (SelectionMode != SelectionMode.None) SelectedItem = item;
        }

        /// <summary>Rebuilds the views of the items from <paramref name="startIndex"/> on (count items).</summary>
        public void RefreshItem(int startIndex = -1, int endIndex = -1, bool canReload = false)
        {
            var items = Items.List(ItemsSource);
            if (startIndex < 0 || children.Count != items.Count) { Realise(); return; }
            for (int i = startIndex; i < Math.Min(Math.Max(endIndex, startIndex + 1), items.Count); i++)
            {
                children[i].Parent = null;
                children[i] = Items.Realise(this, ItemTemplate, items[i]);
            }
        }

        public override IEnumerable<Element> GetVisualChildren() => children.ToArray();

        void OnItemsSource(object old, object now)
        {
            Items.Watch(old, now, OnCollectionChanged);
            Realise();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realise();

        /// <summary>
        /// Each item of ItemsSource gets a view, and any change to the collection rebuilds all of
        /// them, whereas SfListView virtualises and creates views only for the items in view.
        /// </summary>
        void Realise()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
            foreach (var item in Items.List(ItemsSource)) children.Add(Items.Realise(this, ItemTemplate, item));
        }

        void OnSelectedItem(object old, object item)
        {
            var removed = new List<object>();
            if (SelectionMode != SelectionMode.Multiple) { removed.AddRange(SelectedItems); SelectedItems.Clear(); }
            if (item != null && !SelectedItems.Contains(item)) SelectedItems.Add(item);
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(item == null ? new List<object>() : new List<object> { item }, removed));
        }
    }
}
