// Stand-in for MAUI DataTemplate/DataTemplateSelector, Cell/ViewCell/TextCell, ItemsView<T> and ListView: ItemsSource realised through ItemTemplate (headless).
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    public class ElementTemplate
    {
        internal Func<object> LoadTemplate { get; set; }
        public object CreateContent() => LoadTemplate?.Invoke() ?? throw new InvalidOperationException("The template has no content.");
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate; }
        public DataTemplate(Type type) { LoadTemplate = () => Activator.CreateInstance(type); }
        public new Func<object> LoadTemplate { get => base.LoadTemplate; set => base.LoadTemplate = value; }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            // MAUI refuses a selector that returns another DataTemplateSelector and throws. This
            // stub instead asks that selector in turn, repeating until a plain template comes
            // back.
            return t is DataTemplateSelector s ? s.SelectTemplate(item, container) : t;
        }
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;
        public event EventHandler Tapped;
        internal void SendTapped() => Tapped?.Invoke(this, EventArgs.Empty);
    }

    [ContentProperty(nameof(View))]
    public class ViewCell : Cell
    {
        View view;
        public View View
        {
            get => view;
            set { if (view == value) return; if (view?.Parent == this) view.Parent = null; view = value; if (view != null) view.Parent = this; OnPropertyChanged(); }
        }
        public override IEnumerable<Element> GetVisualChildren() => ContentHelper.One(View);
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    }

    /// <summary>Keeps one realised element per item of an ItemsSource, following INotifyCollectionChanged.</summary>
    internal sealed class ItemsRealizer(Element owner, Func<object, Element> realize)
    {
        IEnumerable source;
        public readonly List<(object Item, Element Element)> Realized = new();

        public void SetSource(IEnumerable newSource)
        {
            if (source is INotifyCollectionChanged o) o.CollectionChanged -= OnChanged;
            source = newSource;
            if (source is INotifyCollectionChanged n) n.CollectionChanged += OnChanged;
            Reset();
        }

        public void Reset()
        {
            foreach (var r in Realized) if (r.Element.Parent == owner) r.Element.Parent = null;
            Realized.Clear();
            if (source != null) foreach (var item in source.Cast<object>().ToList()) Realized.Add((item, Make(item)));
        }

        Element Make(object item)
        {
            var e = realize(item);
            e.BindingContext = item;
            e.Parent = owner;
            return e;
        }

        void OnChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            void Apply()
            {
                if (sender != source) return;
                if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewStartingIndex >= 0 && e.NewStartingIndex <= Realized.Count)
                {
                    int i = e.NewStartingIndex;
                    foreach (var item in e.NewItems) Realized.Insert(i++, (item, Make(item)));
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= Realized.Count)
                {
                    for (int k = 0; k < e.OldItems.Count; k++)
                    {
                        var el = Realized[e.OldStartingIndex].Element;
                        if (el.Parent == owner) el.Parent = null;
                        Realized.RemoveAt(e.OldStartingIndex);
                    }
                }
                else Reset();
            }
            var d = owner.Dispatcher;
            if (d != null && d.IsDispatchRequired)
            {
                try { d.Dispatch(Apply); return; } catch (InvalidOperationException) { }
            }
            Apply();
        }
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).realizer.SetSource((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).realizer.Reset());

        internal readonly ItemsRealizer realizer;
        protected ItemsView() { realizer = new ItemsRealizer(this, item => (Element)(object)CreateDefault(item)); }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        /// <summary>The element realised for an item: the ItemTemplate's content (a View is wrapped in a ViewCell for cell lists), else a text cell.</summary>
        protected virtual TVisual CreateDefault(object item)
        {
            var t = ItemTemplate is DataTemplateSelector s ? s.SelectTemplate(item, this) : ItemTemplate;
            object content = t?.CreateContent();
            if (content is TVisual v) return v;
            if (content is View view && typeof(TVisual).IsAssignableFrom(typeof(ViewCell))) return (TVisual)(object)new ViewCell { View = view };
            return (TVisual)(object)new TextCell { Text = item?.ToString() };
        }

        /// <summary>The realised elements, one per item, in order.</summary>
        public IReadOnlyList<TVisual> RealizedItems => realizer.Realized.Select(r => (TVisual)(object)r.Element).ToList();
        internal int IndexOfItem(object item) => realizer.Realized.FindIndex(r => Equals(r.Item, item));
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b).IndexOfItem(n))));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null, propertyChanged: ContentHelper.Reparent);
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null, propertyChanged: ContentHelper.Reparent);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), null);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ListView), ScrollBarVisibility.Default);

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>Host tap on an item: selects it (unless SelectionMode is None), raises ItemTapped and the cell's Tapped.</summary>
        public void SendItemTapped(object item)
        {
            int i = IndexOfItem(item);
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, i));
            if (i >= 0) (realizer.Realized[i].Element as Cell)?.SendTapped();
        }

        /// <summary>
        /// This stub leaves the body empty and ignores every argument. MAUI scrolls the list so the
        /// item comes into view at the given position.
        /// </summary>
        public void ScrollTo(object item, ScrollToPosition position, bool animated) { }

        public override IEnumerable<Element> GetVisualChildren()
        {
            if (Header is Element h) yield return h;
            foreach (var r in realizer.Realized) yield return r.Element;
            if (Footer is Element f) yield return f;
        }
    }
}
