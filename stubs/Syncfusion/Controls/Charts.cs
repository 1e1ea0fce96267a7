// Stand-in for Syncfusion.Maui.Charts (SfCartesianChart, axes, ColumnSeries, zoom/tooltip/selection behaviours, selection args), headless: a series lists its points.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.Charts
{
    public enum ZoomMode { X, Y, XY }
    public enum ChartSelectionType { None, Single, SingleDeselect, Multiple }

    public class ChartAxisTitle : Element
    {
        public string Text { get; set; }
        public double FontSize { get; set; } = 14;
    }

    public abstract class ChartAxis : Element
    {
        public ChartAxisTitle Title { get; set; }
    }

    public class NumericalAxis : ChartAxis { }

    public class LogarithmicAxis : ChartAxis { }

    public class ChartSelectionChangedEventArgs : EventArgs
    {
        public ChartSelectionChangedEventArgs(IList<int> newIndexes, IList<int> oldIndexes) { NewIndexes = newIndexes; OldIndexes = oldIndexes; }
        public IList<int> NewIndexes { get; }
        public IList<int> OldIndexes { get; }
    }

    public abstract class ChartBehavior : Element { }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnablePanning { get; set; } = true;
        public bool EnablePinchZooming { get; set; } = true;
        public bool EnableSelectionZooming { get; set; }
        public ZoomMode ZoomMode { get; set; } = ZoomMode.XY;

        /// <summary>Back to the full range; nothing is zoomed here.</summary>
        public void Reset() { }
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public Brush Background { get; set; }
    }

    /// <summary>Selection of data points: setting SelectedIndex (the host's pick) raises SelectionChanged.</summary>
    public class DataPointSelectionBehavior : ChartBehavior
    {
        public static readonly BindableProperty SelectedIndexProperty = BP.Create<DataPointSelectionBehavior, int>(nameof(SelectedIndex), -1, BindingMode.TwoWay,
            (b, o, n) => ((DataPointSelectionBehavior)b).SelectionChanged?.Invoke(b,
                new ChartSelectionChangedEventArgs((int)n < 0 ? new List<int>() : new List<int> { (int)n }, (int)o < 0 ? new List<int>() : new List<int> { (int)o })));

        public ChartSelectionType Type { get; set; } = ChartSelectionType.Single;
        public Brush SelectionBrush { get; set; }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public event EventHandler<ChartSelectionChangedEventArgs> SelectionChanged;
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BP.Create<ChartSeries, object>(nameof(ItemsSource));
        public static readonly BindableProperty XBindingPathProperty = BP.Create<ChartSeries, string>(nameof(XBindingPath));
        public static readonly BindableProperty YBindingPathProperty = BP.Create<ChartSeries, string>(nameof(YBindingPath));

        DataPointSelectionBehavior selectionBehavior;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get => (string)GetValue(XBindingPathProperty); set => SetValue(XBindingPathProperty, value); }
        public string YBindingPath { get => (string)GetValue(YBindingPathProperty); set => SetValue(YBindingPathProperty, value); }
        public bool EnableTooltip { get; set; }
        public bool IsVisibleOnLegend { get; set; }
        public Brush Stroke { get; set; }
        public DataPointSelectionBehavior SelectionBehavior
        {
            get => selectionBehavior;
            set { selectionBehavior = value; if (value != null) value.Parent = this; }
        }

        /// <summary>The selection behaviour is its child, so the host's `pick` can select a point.</summary>
        public override IEnumerable<Element> GetVisualChildren() => selectionBehavior == null ? Array.Empty<Element>() : new Element[] { selectionBehavior };

        /// <summary>The points, "x=y" each (what the host prints).</summary>
        public string Text
        {
            get
            {
                var points = Items.List(ItemsSource);
                return $"{points.Count} points: " + string.Join(", ", points.Select(p =>
                    $"{Format(Items.Read(p, XBindingPath))}={Format(Items.Read(p, YBindingPath))}"));
            }
        }

        static string Format(object v) => v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v?.ToString();
    }

    public abstract class CartesianSeries : ChartSeries { }

    public class ColumnSeries : CartesianSeries { }

    public class ChartSeriesCollection : ObservableCollection<CartesianSeries> { }

    /// <summary>A chart: axes, series and behaviours are child elements (they inherit its BindingContext); the series are its visual children.</summary>
    [ContentProperty(nameof(Series))]
    public class SfCartesianChart : View
    {
        ChartZoomPanBehavior zoomPanBehavior;
        ChartTooltipBehavior tooltipBehavior;

        public SfCartesianChart()
        {
            XAxes = new ObservableCollection<ChartAxis>();
            YAxes = new ObservableCollection<ChartAxis>();
            Series = new ChartSeriesCollection();
            XAxes.CollectionChanged += Adopt;
            YAxes.CollectionChanged += Adopt;
            Series.CollectionChanged += Adopt;
        }

        public ObservableCollection<ChartAxis> XAxes { get; }
        public ObservableCollection<ChartAxis> YAxes { get; }
        public ChartSeriesCollection Series { get; }
        public ChartZoomPanBehavior ZoomPanBehavior { get => zoomPanBehavior; set { zoomPanBehavior = value; if (value != null) value.Parent = this; } }
        public ChartTooltipBehavior TooltipBehavior { get => tooltipBehavior; set { tooltipBehavior = value; if (value != null) value.Parent = this; } }

        public override IEnumerable<Element> GetVisualChildren() => Series.ToArray();

        void Adopt(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Element added in e.NewItems ?? Array.Empty<Element>()) added.Parent = this;
        }
    }
}
