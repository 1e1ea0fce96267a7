// Stand-in for Syncfusion.Maui.DataGrid (SfDataGrid, DataGridTextColumn, DataGridStyle, DataGridRow), headless: one row element per item, one Label per column.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.StandIn;

namespace Syncfusion.Maui.DataGrid
{
    public enum GridLinesVisibility { None, Horizontal, Vertical, Both }
    public enum ColumnWidthMode { None, Auto, Fill, FitByCell, FitByHeader, LastColumnFill }
    public enum AutoGenerateColumnsMode { None, Reset, ResetAll, RetainOld }

    public abstract class DataGridColumn : Element
    {
        public string HeaderText { get; set; }
        public string MappingName { get; set; }
    }

    public class DataGridTextColumn : DataGridColumn { }

    public class ColumnCollection : ObservableCollection<DataGridColumn> { }

    /// <summary>Look of the grid; nothing is drawn.</summary>
    public class DataGridStyle : BindableObject
    {
        public Color HeaderRowBackground { get; set; }
        public Color HeaderRowTextColor { get; set; }
        public double HeaderRowFontSize { get; set; }
        public string HeaderRowFontFamily { get; set; }
        public string RowFontFamily { get; set; }
        public Color RowTextColor { get; set; }
    }

    /// <summary>A row of the grid: its BindingContext is the item; its children are one Label per column, bound to the column's MappingName.</summary>
    public class DataGridRow : View
    {
        readonly List<Label> cells = new();

        internal DataGridRow(SfDataGrid grid, object item)
        {
            BindingContext = item;
            Parent = grid;
            foreach (var column in grid.Columns)
            {
                var cell = new Label { Parent = this };
                cell.SetBinding(Label.TextProperty, new Binding(string.IsNullOrEmpty(column.MappingName) ? "." : column.MappingName));
                cells.Add(cell);
            }
        }

        public override IEnumerable<Element> GetVisualChildren() => cells.ToArray();
    }

    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BP.Create<SfDataGrid, object>(nameof(ItemsSource),
            changed: (b, o, n) => ((SfDataGrid)b).OnItemsSource(o, n));
        public static readonly BindableProperty DefaultStyleProperty = BP.Create<SfDataGrid, DataGridStyle>(nameof(DefaultStyle));
        public static readonly BindableProperty GridLinesVisibilityProperty = BP.Create<SfDataGrid, GridLinesVisibility>(nameof(GridLinesVisibility), GridLinesVisibility.Horizontal);
        public static readonly BindableProperty HeaderGridLinesVisibilityProperty = BP.Create<SfDataGrid, GridLinesVisibility>(nameof(HeaderGridLinesVisibility), GridLinesVisibility.Both);
        public static readonly BindableProperty RowHeightProperty = BP.Create<SfDataGrid, double>(nameof(RowHeight), 48d);
        public static readonly BindableProperty HeaderRowHeightProperty = BP.Create<SfDataGrid, double>(nameof(HeaderRowHeight), 56d);
        public static readonly BindableProperty ColumnWidthModeProperty = BP.Create<SfDataGrid, ColumnWidthMode>(nameof(ColumnWidthMode));
        /// <summary>
        /// No columns are ever generated from the items in this stub, whatever the mode, so a grid
        /// without declared Columns gives rows with no cells; Syncfusion's default Reset mode
        /// generates columns from the item properties.
        /// </summary>
        public static readonly BindableProperty AutoGenerateColumnsModeProperty = BP.Create<SfDataGrid, AutoGenerateColumnsMode>(nameof(AutoGenerateColumnsMode), AutoGenerateColumnsMode.Reset);

        List<DataGridRow> rows;

        public SfDataGrid()
        {
            Columns = new ColumnCollection();
            Columns.CollectionChanged += (s, e) => rows = null;
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ColumnCollection Columns { get; }
        public DataGridStyle DefaultStyle { get => (DataGridStyle)GetValue(DefaultStyleProperty); set => SetValue(DefaultStyleProperty, value); }
        public GridLinesVisibility GridLinesVisibility { get => (GridLinesVisibility)GetValue(GridLinesVisibilityProperty); set => SetValue(GridLinesVisibilityProperty, value); }
        public GridLinesVisibility HeaderGridLinesVisibility { get => (GridLinesVisibility)GetValue(HeaderGridLinesVisibilityProperty); set => SetValue(HeaderGridLinesVisibilityProperty, value); }
        public double RowHeight { get => (double)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public double HeaderRowHeight { get => (double)GetValue(HeaderRowHeightProperty); set => SetValue(HeaderRowHeightProperty, value); }
        public ColumnWidthMode ColumnWidthMode { get => (ColumnWidthMode)GetValue(ColumnWidthModeProperty); set => SetValue(ColumnWidthModeProperty, value); }
        public AutoGenerateColumnsMode AutoGenerateColumnsMode { get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsModeProperty); set => SetValue(AutoGenerateColumnsModeProperty, value); }

        /// <summary>
        /// Rows are built only when children are first asked for and are thrown away after any
        /// change to ItemsSource, its collection or Columns; no header row is built, and nothing is
        /// measured or drawn.
        /// </summary>
        public override IEnumerable<Element> GetVisualChildren()
            => rows ??= Items.List(ItemsSource).Select(item => new DataGridRow(this, item)).ToList();

        void OnItemsSource(object old, object now)
        {
            Items.Watch(old, now, OnCollectionChanged);
            rows = null;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => rows = null;
    }
}

namespace Syncfusion.Maui.DataGrid.Helper
{
    // The app imports this namespace without using anything from it.
    internal static class NamespaceAnchor { }
}
