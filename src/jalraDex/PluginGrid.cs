/*
 * Builds a sortable per-player table for one metric on a Syncfusion SfDataGrid. The constructor
 * fixes styling and behavior and adds a totals row pinned to the bottom. Init must then be called
 * with analysis data: it stores the players, stats and metric, sizes the grid, runs Calculate to
 * build one row per player, and runs Format to add columns. Subclasses supply the row type, fold
 * each matching stat into a row, report the column count used to style the total column, and
 * return each totals-row cell value on request.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Newtonsoft.Json;
using Syncfusion.Data;
using Syncfusion.SfDataGrid.XForms;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace jalraDex
{
    public abstract class PluginGrid : SfDataGrid
    {
        /// <summary>
        /// Minimum width of the player name column.
        /// </summary>
        public const double PlayerWd = 150f;
        /// <summary>
        /// Shared by the header and every record row, and used again for the height set in Init.
        /// </summary>
        private const double RowHt = 35f;

        /// <summary>
        /// Replaced with a fresh CreateRow result on each Calculate; it gets no player or label.
        /// </summary>
        protected PluginData totalRow;
        protected Metric metric;
        private List<Player> players;
        private List<Stat> stats;
        private readonly Thickness cellPadding;
        protected string totalStr;

        /**************************************************************************************/
        /* METHOD */
        /**************************************************************************************/

        protected abstract int GetColumnCount();
        protected abstract PluginData CreateRow();
        protected abstract void CalculateRow(Stat stat, PluginData data);
        protected abstract object PopulateTotals(int column);

        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        protected PluginGrid()
        {
            this.BackgroundColor = DXStyle.Light4;
            // Tablets get 10 units of horizontal padding and phones get 5; the same padding goes
            // to both headers and cells.
            cellPadding = DXDevice.IsTablet ? new Thickness(10, 5) : new Thickness(5, 5);
            totalStr = DXString.GetUpper("grid.total");

            this.GridStyle = new GridStyle();

            // One unbound row fixed at the bottom holds the totals, and its cells are filled
            // through QueryUnboundRow.
            GridUnboundRow unboundRow = new GridUnboundRow();
            unboundRow.Position = Syncfusion.SfDataGrid.XForms.UnboundRowsPosition.FixedBottom;
            this.UnboundRows.Add(unboundRow);

            this.AutoGenerateColumns = false;
            this.ShowRowHeader = false;
            this.HeaderRowHeight = RowHt;
            this.RowHeight = RowHt;
            this.AlternationCount = 2;
            this.ScrollingMode = Syncfusion.SfDataGrid.XForms.ScrollingMode.Line;
            this.VerticalOverScrollMode = VerticalOverScrollMode.None;
            // The first column added, which is the player name column in Format, stays in place
            // during horizontal scrolling.
            this.FrozenColumnsCount = 1;
            this.AllowResizingColumn = true;
            this.ResizingMode = ResizingMode.OnTouchUp;
            this.AllowSorting = true;
            this.AllowMultiSorting = false;
            this.AllowTriStateSorting = false;
            this.AllowEditing = false;
            this.AllowDraggingRow = false;
            this.AllowDraggingColumn = false;
            this.AllowSwiping = false;
            this.SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None;
            // Cell styling, totals and post-load widening are all wired here, before any data
            // arrives.
            this.QueryCellStyle += OnCustomizeCells;
            this.QueryUnboundRow += OnPopulateTotals;
            this.GridLoaded += OnGridLoaded;

            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.VerticalOptions = LayoutOptions.Start;
        }

        public void Init(AnalyzeData data)
        {
            metric = data.Metric;
            // Players are copied into a list, so the count used for height and cell styling is
            // fixed at Init.
            players = data.Players.ToList();
            stats = data.Stats;
            // Two rows beyond the players cover the header and the totals row; for example, 10
            // players give 12 × 35 = 420.
            this.HeightRequest = (players.Count + 2) * RowHt;
            this.WidthRequest = DXDevice.ScreenWd(true);
            // Rows are built and set as ItemsSource before any column is added.
            Calculate();
            Format();
        }

        public NumericColumn GetNumericColumn(string key)
        {
            // Returns the first NumericColumn whose Key matches, or null when none does; other
            // column types are skipped.
            foreach (GridColumn column in Columns)
            {
                if (column is NumericColumn)
                {
                    NumericColumn lookup = column as NumericColumn;

                    if (lookup.Key == key)
                    {
                        return lookup;
                    }
                }
            }

            return null;
        }

        /**************************************************************************************/
        /* PRIVATE */
        /**************************************************************************************/

        private void Calculate()
        {
            List<PluginData> list = new List<PluginData>();
            totalRow = CreateRow();

            // Each stat is checked against every player, so the work is the number of players
            // times the number of stats.
            foreach (Player player in players)
            {
                PluginData row = CreateRow();
                row.Player = player;
                row.Label = player.FullName;
                list.Add(row);

                foreach (Stat stat in stats)
                {
                    // A stat counts for a row only if it is not reset, names this player and names
                    // this grid's metric; stats with no player or no metric are skipped.
                    if (!stat.IsReset)
                    {
                        Player p = stat.Player;
                        if (p != null && p.Equals(player))
                        {
                            Metric m = stat.Metric;
                            if (m != null && m.Equals(metric))
                            {
                                CalculateRow(stat, row);
                            }
                        }
                    }
                }
            }

            // Rows are handed over in roster order, and the ascending Label sort set in Format
            // then orders them by name.
            this.ItemsSource = list;
        }

        protected virtual void Format()
        {
            // The name column binds to PluginData.Label and is added first, which makes it the
            // frozen column.
            GridTextColumn nameCol = new GridTextColumn()
            {
                MappingName = "Label",
                MinimumWidth = PlayerWd,
                HeaderText = DXString.GetUpper("grid.player"),
            };

            StyleFirstColumn(nameCol);
            Add(nameCol);

            SortColumnDescription desc = new SortColumnDescription() { ColumnName = "Label", SortDirection = Syncfusion.Data.ListSortDirection.Ascending };
            this.SortColumnDescriptions.Add(desc);
        }

        protected void Add(GridColumn column)
        {
            this.Columns.Add(column);
        }

        /// <summary>
        /// Adds the styled "Total" column. A fractional step, such as 0.25, makes the total
        /// fractional, so it then takes a float column.
        /// </summary>
        protected void AddTotalColumn()
        {
            // The column gets the key Total and the resource grid.total, and it is styled like
            // every column other than the first.
            NumericColumn total = metric.IsIntegerValue ? new IntColumn() : new FloatColumn();
            total.Key = "Total";
            total.Resource = "grid.total";
            StyleColumn(total);
            Add(total);
        }

        private void OnPopulateTotals(object sender, GridUnboundRowEventArgs args)
        {
            // The totals row passes only its column index, so PopulateTotals must map each index
            // to its value.
            args.Value = PopulateTotals(args.RowColumnIndex.ColumnIndex);
            args.Handled = true;
        }

        private void OnCustomizeCells(object sender, QueryCellStyleEventArgs args)
        {
            // Index 0 is the header and 1 through players.Count are records, so players.Count + 1
            // is the bottom totals row; with 10 players it is row 11. The total column is taken to
            // be the last one, GetColumnCount() - 1. The row check comes first, so the corner cell
            // gets Accent1.
            bool isTotalRow = args.RowIndex == players.Count + 1;
            bool isTotalCol = args.ColumnIndex == GetColumnCount() - 1;

            if (isTotalRow)
            {
                args.Style.BackgroundColor = DXStyle.Accent1;
                args.Style.FontAttribute = FontAttributes.Bold;
            }
            else if (isTotalCol)
            {
                args.Style.BackgroundColor = DXStyle.Accent2;
                args.Style.FontAttribute = FontAttributes.Bold;
            }

            args.Handled = true;
        }

        private void OnGridLoaded(object sender, GridLoadedEventArgs e)
        {
            foreach (GridColumn column in this.Columns)
            {
                if (column.AllowSorting)
                {
                    if (column.ColumnSizer == ColumnSizer.Auto || this.ColumnSizer == ColumnSizer.Auto)
                    {
                        // Auto-sized sortable columns are set 12 wider than their measured width,
                        // so 80 becomes 92; StyleHeader sets Auto on every column it styles.
                        column.Width = column.ActualWidth + 12;
                    }
                }
            }
        }

        protected void StyleFirstColumn(GridColumn column)
        {
            this.StyleHeader(column, true);
            this.StyleCells(column, true);
        }

        protected void StyleColumn(GridColumn column)
        {
            this.StyleHeader(column, false);
            this.StyleCells(column, false);
        }

        /// <summary>
        /// The first column's header aligns to the start and all other headers are centered;
        /// StyleCells applies the same rule to the cells below.
        /// </summary>
        protected void StyleHeader(GridColumn column, bool first)
        {
            column.ColumnSizer = ColumnSizer.Auto;
            column.HeaderFont = "Roboto";
            column.HeaderFontAttribute = FontAttributes.Bold;
            column.HeaderCellTextSize = 14f;
            column.HeaderTextAlignment = first ? TextAlignment.Start : TextAlignment.Center;
            column.LineBreakMode = LineBreakMode.NoWrap;
            column.Padding = cellPadding;
        }

        protected void StyleCells(GridColumn column, bool first)
        {
            column.RecordFont = "Roboto";
            column.FontAttribute = FontAttributes.None;
            column.CellTextSize = 14f;
            column.TextAlignment = first ? TextAlignment.Start : TextAlignment.Center;
            column.LineBreakMode = LineBreakMode.NoWrap;
            column.Padding = cellPadding;
        }
    }
}
