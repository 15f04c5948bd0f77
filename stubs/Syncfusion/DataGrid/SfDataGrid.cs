// Stand-in for Syncfusion.SfDataGrid.XForms.SfDataGrid (Syncfusion data grid): a real Xamarin.Forms view
// that shows a header row, one row of Labels per item of ItemsSource (sorted by SortColumnDescriptions;
// tapping a header sorts by it, ascending then descending) and the unbound (totals) rows at the bottom,
// whose values come from QueryUnboundRow. The first FrozenColumnsCount columns stay put while the
// others scroll sideways.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class SfDataGrid : ContentView
    {
        readonly Grid frozen = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        readonly Grid scrolled = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        object itemsSource;
        DataGridStyle gridStyle = new DataGridStyle();
        double headerRowHeight = 40;
        double rowHeight = 40;
        int alternationCount = 1;
        int frozenColumnsCount;
        ColumnSizer columnSizer;
        bool loaded;

        /// <summary>The records in the order the grid shows them.</summary>
        internal List<RecordEntry> Records = new List<RecordEntry>();

        public SfDataGrid()
        {
            Columns.CollectionChanged += (sender, args) =>
            {
                foreach (var column in Columns)
                {
                    column.Grid = this;
                }

                Refresh();
            };
            SortColumnDescriptions.CollectionChanged += (sender, args) => Refresh();
            UnboundRows.CollectionChanged += (sender, args) => Refresh();

            var layout = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            layout.Children.Add(frozen, 0, 0);
            layout.Children.Add(new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = scrolled }, 1, 0);
            Content = layout;
        }

        public event EventHandler<GridLoadedEventArgs> GridLoaded;
        public event EventHandler<QueryCellStyleEventArgs> QueryCellStyle;
        public event EventHandler<GridUnboundRowEventArgs> QueryUnboundRow;

        public Columns Columns { get; } = new Columns();
        public ObservableCollection<GridUnboundRow> UnboundRows { get; } = new ObservableCollection<GridUnboundRow>();
        public ObservableCollection<SortColumnDescription> SortColumnDescriptions { get; } = new ObservableCollection<SortColumnDescription>();

        /// <summary>The grid's view of its data: the records in the order shown.</summary>
        public object View => Records;

        public object ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged before)
                {
                    before.CollectionChanged -= OnItemsChanged;
                }

                itemsSource = value;

                if (itemsSource is INotifyCollectionChanged after)
                {
                    after.CollectionChanged += OnItemsChanged;
                }

                Refresh();
            }
        }

        public DataGridStyle GridStyle { get => gridStyle; set { gridStyle = value ?? new DataGridStyle(); Refresh(); } }
        public double HeaderRowHeight { get => headerRowHeight; set { headerRowHeight = value; Refresh(); } }
        public double RowHeight { get => rowHeight; set { rowHeight = value; Refresh(); } }
        public int AlternationCount { get => alternationCount; set { alternationCount = value; Refresh(); } }
        public int FrozenColumnsCount { get => frozenColumnsCount; set { frozenColumnsCount = value; Refresh(); } }
        public ColumnSizer ColumnSizer { get => columnSizer; set { columnSizer = value; Refresh(); } }

        /// <summary>
        /// AutoGenerateColumns is stored but never read here, so no columns are ever made from the
        /// items. Syncfusion's grid builds columns from the items' public properties when it is
        /// true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        /// <summary>
        /// ShowRowHeader through SelectionMode are only stored. This stub draws no row header and
        /// has no resizing, editing, row or column dragging, swiping or row selection, all of which
        /// Syncfusion's grid provides when they are turned on.
        /// </summary>
        public bool ShowRowHeader { get; set; }
        public ScrollingMode ScrollingMode { get; set; }
        public VerticalOverScrollMode VerticalOverScrollMode { get; set; }
        public bool AllowResizingColumn { get; set; }
        public ResizingMode ResizingMode { get; set; }
        public bool AllowSorting { get; set; }
        public bool AllowMultiSorting { get; set; }
        public bool AllowTriStateSorting { get; set; }
        public bool AllowEditing { get; set; }
        public bool AllowDraggingRow { get; set; }
        public bool AllowDraggingColumn { get; set; }
        public bool AllowSwiping { get; set; }
        public SelectionMode SelectionMode { get; set; }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Refresh();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!loaded && width > 0 && Columns.Count > 0)
            {
                loaded = true;
                GridLoaded?.Invoke(this, new GridLoadedEventArgs());
            }
        }

        /// <summary>Tapping a header: sorts by its column ascending, a second tap descending.</summary>
        internal void SortBy(GridColumn column)
        {
            if (!AllowSorting || !column.AllowSorting)
            {
                return;
            }

            var current = SortColumnDescriptions.FirstOrDefault(d => d.ColumnName == column.MappingName);

            if (current == null)
            {
                if (!AllowMultiSorting)
                {
                    SortColumnDescriptions.Clear();
                }

                SortColumnDescriptions.Add(new SortColumnDescription { ColumnName = column.MappingName, SortDirection = ListSortDirection.Ascending });
                return;
            }

            var index = SortColumnDescriptions.IndexOf(current);
            SortColumnDescriptions.RemoveAt(index);

            if (current.SortDirection == ListSortDirection.Ascending || !AllowTriStateSorting)
            {
                var direction = current.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                SortColumnDescriptions.Insert(index, new SortColumnDescription { ColumnName = column.MappingName, SortDirection = direction });
            }
        }

        /// <summary>The value of an unbound row's cell, as QueryUnboundRow gives it.</summary>
        internal object UnboundValue(int unbound, int column)
        {
            var args = new GridUnboundRowEventArgs(UnboundRows[unbound], new RowColumnIndex(Records.Count + 1 + unbound, column));
            // Value is read whether or not the handler sets Handled. Syncfusion shows the value
            // only once Handled is true.
            QueryUnboundRow?.Invoke(this, args);
            return args.Value;
        }

        List<RecordEntry> Sort()
        {
            var items = (itemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            IOrderedEnumerable<object> ordered = null;

            foreach (var description in SortColumnDescriptions)
            {
                var column = Columns.FirstOrDefault(c => c.MappingName == description.ColumnName) ?? new GridTextColumn { MappingName = description.ColumnName };
                Func<object, object> key = column.SortMode == DataReflectionMode.Display
                    ? item => column.Display(column.ValueOf(item))
                    : item => column.ValueOf(item);
                var ascending = description.SortDirection == ListSortDirection.Ascending;

                if (ordered == null)
                {
                    ordered = ascending ? items.OrderBy(key, ValueComparer.Instance) : items.OrderByDescending(key, ValueComparer.Instance);
                }
                else
                {
                    ordered = ascending ? ordered.ThenBy(key, ValueComparer.Instance) : ordered.ThenByDescending(key, ValueComparer.Instance);
                }
            }

            return (ordered ?? (IEnumerable<object>)items).Select(item => new RecordEntry(item)).ToList();
        }

        /// <summary>Rebuilds the rows of Labels from the items, columns, sort and unbound rows.</summary>
        internal void Refresh()
        {
            // Every change rebuilds a Label for every cell of every row, with no row recycling.
            // Syncfusion's grid virtualizes its rows instead.
            Records = Sort();

            foreach (var table in new[] { frozen, scrolled })
            {
                table.Children.Clear();
                table.ColumnDefinitions.Clear();
                table.RowDefinitions.Clear();
                table.RowDefinitions.Add(new RowDefinition { Height = HeaderRowHeight });

                for (var r = 0; r < Records.Count + UnboundRows.Count; r++)
                {
                    table.RowDefinitions.Add(new RowDefinition { Height = RowHeight });
                }
            }

            var freeze = Math.Max(0, Math.Min(FrozenColumnsCount, Columns.Count));

            for (var c = 0; c < Columns.Count; c++)
            {
                var column = Columns[c];
                var table = c < freeze ? frozen : scrolled;
                var x = c < freeze ? c : c - freeze;
                var texts = Records.Select(r => column.Display(column.ValueOf(r.Data))).ToList();
                var unbound = Enumerable.Range(0, UnboundRows.Count).Select(u => column.Display(UnboundValue(u, c))).ToList();

                column.ActualWidth = Fit(column, texts.Concat(unbound));
                table.ColumnDefinitions.Add(new ColumnDefinition { Width = column.ActualWidth });
                table.Children.Add(HeaderCell(column), x, 0);

                for (var r = 0; r < texts.Count; r++)
                {
                    var background = AlternationCount > 1 && r % AlternationCount != 0 ? GridStyle.GetAlternatingRowBackgroundColor() : GridStyle.GetRecordBackgroundColor();
                    var style = new CellStyle { BackgroundColor = background, FontAttribute = column.FontAttribute };
                    table.Children.Add(Cell(column, texts[r], style, GridStyle.GetRecordForegroundColor(), r + 1, c), x, r + 1);
                }

                for (var u = 0; u < unbound.Count; u++)
                {
                    var style = new CellStyle { BackgroundColor = GridStyle.GetUnboundRowBackgroundColor(), FontAttribute = GridStyle.GetUnboundRowFontAttribute() };
                    table.Children.Add(Cell(column, unbound[u], style, GridStyle.GetUnboundRowForegroundColor(), texts.Count + 1 + u, c), x, texts.Count + 1 + u);
                }
            }
        }

        double Fit(GridColumn column, IEnumerable<string> texts)
        {
            if (!double.IsNaN(column.Width) && column.Width > 0)
            {
                return column.Width;
            }

            var width = 100.0;

            // Widths here are guessed from character counts, not measured. Any ColumnSizer other
            // than Auto keeps the default of 100, whereas Syncfusion also sizes columns for modes
            // such as Star.
            if (column.ColumnSizer == ColumnSizer.Auto || ColumnSizer == ColumnSizer.Auto)
            {
                var header = (column.Header ?? "").Length * column.HeaderCellTextSize * 0.6;
                var cells = texts.Select(t => t.Length * column.CellTextSize * 0.55).DefaultIfEmpty(0).Max();
                width = Math.Max(header, cells) + column.Padding.Left + column.Padding.Right;
            }

            return Math.Max(width, column.MinimumWidth);
        }

        View HeaderCell(GridColumn column)
        {
            var label = new Label
            {
                Text = column.Header,
                FontFamily = column.HeaderFont,
                FontAttributes = column.HeaderFontAttribute,
                FontSize = column.HeaderCellTextSize,
                TextColor = GridStyle.GetHeaderForegroundColor(),
                HorizontalTextAlignment = column.HeaderTextAlignment,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = column.LineBreakMode,
                Padding = column.Padding
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, args) => SortBy(column);
            label.GestureRecognizers.Add(tap);

            var cell = new Grid { BackgroundColor = GridStyle.GetHeaderBackgroundColor() };
            cell.Children.Add(label);

            var sort = SortColumnDescriptions.FirstOrDefault(d => d.ColumnName == column.MappingName);

            if (sort != null)
            {
                var ascending = sort.SortDirection == ListSortDirection.Ascending;
                var image = ascending ? GridStyle.GetHeaderSortIndicatorUp() : GridStyle.GetHeaderSortIndicatorDown();
                View indicator = image != null
                    ? (View)new Image { Source = image, WidthRequest = 12, HeightRequest = 12 }
                    : new Label { Text = ascending ? "▲" : "▼", FontSize = 10, TextColor = GridStyle.GetHeaderForegroundColor(), VerticalTextAlignment = TextAlignment.Center };
                indicator.HorizontalOptions = LayoutOptions.End;
                indicator.VerticalOptions = LayoutOptions.Center;
                indicator.Margin = new Thickness(0, 0, 2, 0);
                cell.Children.Add(indicator);
            }

            return cell;
        }

        View Cell(GridColumn column, string text, CellStyle style, Color foreground, int row, int index)
        {
            var args = new QueryCellStyleEventArgs(row, index, style);
            // Handled is never checked, so any change the handler makes to the style is always
            // used. Syncfusion applies a QueryCellStyle change only when Handled is set to true.
            QueryCellStyle?.Invoke(this, args);

            return new Label
            {
                Text = text,
                FontFamily = column.RecordFont,
                FontAttributes = style.FontAttribute,
                FontSize = column.CellTextSize,
                TextColor = foreground,
                BackgroundColor = style.BackgroundColor,
                HorizontalTextAlignment = column.TextAlignment,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = column.LineBreakMode,
                Padding = column.Padding
            };
        }

        /// <summary>Orders cell values: numbers by size, the rest by their text; empty first.</summary>
        class ValueComparer : IComparer<object>
        {
            internal static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object a, object b)
            {
                if (a == null || b == null)
                {
                    return a == null ? (b == null ? 0 : -1) : 1;
                }

                if (IsNumber(a) && IsNumber(b))
                {
                    return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
                }

                if (a.GetType() == b.GetType() && a is IComparable comparable)
                {
                    return comparable.CompareTo(b);
                }

                return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
            }

            static bool IsNumber(object value)
            {
                return value is int || value is long || value is short || value is byte || value is float || value is double || value is decimal || value is uint || value is ulong || value is ushort || value is sbyte;
            }
        }
    }
}
