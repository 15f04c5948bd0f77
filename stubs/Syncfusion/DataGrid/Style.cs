// Stand-in for Syncfusion.SfDataGrid.XForms (Syncfusion data grid): the grid's colours (DataGridStyle,
// overridden by the app), the per-cell style of QueryCellStyle, the unbound (totals) rows, sorting,
// the events' arguments and the option enums.
using System;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class DataGridStyle
    {
        public DataGridStyle()
        {
        }

        /// <summary>
        /// This stub grid never calls the grid-line, border, resizing-indicator or stacked-header
        /// getters and draws no lines or borders, unlike Syncfusion's grid.
        /// </summary>
        public virtual GridLinesVisibility GetGridLinesVisibility() => GridLinesVisibility.None;
        public virtual float GetHeaderBorderWidth() => 1;
        public virtual float GetBorderWidth() => 1;
        public virtual Color GetResizingIndicatorColor() => Color.Gray;
        public virtual ImageSource GetHeaderSortIndicatorUp() => null;
        public virtual ImageSource GetHeaderSortIndicatorDown() => null;
        public virtual Color GetBorderColor() => Color.LightGray;
        public virtual Color GetHeaderBorderColor() => Color.LightGray;
        public virtual Color GetHeaderBackgroundColor() => Color.White;
        public virtual Color GetHeaderForegroundColor() => Color.Black;
        public virtual Color GetRecordBackgroundColor() => Color.White;
        public virtual Color GetAlternatingRowBackgroundColor() => Color.FromRgb(242, 242, 242);
        public virtual Color GetRecordForegroundColor() => Color.Black;
        public virtual Color GetUnboundRowForegroundColor() => Color.Black;
        public virtual Color GetUnboundRowBackgroundColor() => Color.White;
        public virtual FontAttributes GetUnboundRowFontAttribute() => FontAttributes.None;
        public virtual Color GetStackedHeaderBackgroundColor(int rowIndex) => Color.White;
        public virtual Color GetStackedHeaderForegroundColor(int rowIndex) => Color.Black;
    }

    public enum GridLinesVisibility
    {
        /// <summary>
        /// This enum and the other option enums below keep a single member each. Syncfusion's
        /// GridLinesVisibility also has Both, Horizontal and Vertical.
        /// </summary>
        None = 0
    }

    public enum UnboundRowsPosition
    {
        FixedBottom = 0
    }

    public enum ResizingMode
    {
        OnTouchUp = 0
    }

    public enum ScrollingMode
    {
        Line = 0
    }

    public enum SelectionMode
    {
        None = 0
    }

    public enum VerticalOverScrollMode
    {
        None = 0
    }

    public class CellStyle
    {
        public Color BackgroundColor { get; set; }
        public FontAttributes FontAttribute { get; set; }
    }

    public class QueryCellStyleEventArgs : EventArgs
    {
        internal QueryCellStyleEventArgs(int rowIndex, int columnIndex, CellStyle style)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Style = style;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public CellStyle Style { get; }
        public bool Handled { get; set; }
    }

    public struct RowColumnIndex
    {
        internal RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        internal int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    public class GridUnboundRow
    {
        public GridUnboundRow()
        {
        }

        public UnboundRowsPosition Position { get; set; }
    }

    public class GridUnboundRowEventArgs : EventArgs
    {
        internal GridUnboundRowEventArgs(GridUnboundRow row, RowColumnIndex index)
        {
            GridUnboundRow = row;
            RowColumnIndex = index;
        }

        internal GridUnboundRow GridUnboundRow { get; }
        public RowColumnIndex RowColumnIndex { get; }
        public object Value { get; set; }
        public bool Handled { get; set; }
    }

    public class GridLoadedEventArgs : EventArgs
    {
    }

    public class SortColumnDescription
    {
        public SortColumnDescription()
        {
        }

        public string ColumnName { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public static class GridIndexResolver
    {
        /// <summary>The row index of an item as the grid shows it: the header is row 0, the first record row 1.</summary>
        public static int ResolveToRowIndex(SfDataGrid g, object data)
        {
            var index = g.Records.FindIndex(r => Equals(r.Data, data));
            return index < 0 ? -1 : index + 1;
        }
    }
}
