// Stand-in for Syncfusion.SfDataGrid.XForms.Exporting (Syncfusion data grid PDF export): turns the data
// grid's header, records (in the order shown) and unbound rows into a PdfGrid of the PDF stand-in,
// raising RowExporting and CellExporting so that the app can style rows and cells.
using System;
using System.Collections.Generic;
using PdfSharpCore.Drawing;
using Syncfusion.Data;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms.Exporting
{
    public enum ExportCellType
    {
        HeaderCell = 0,
        StackedHeaderCell = 1,
        RecordCell = 2,
        TableSummaryCell = 3
    }

    public enum ExportRowType
    {
        RecordRow = 0
    }

    public enum GridLineType
    {
        Both = 0
    }

    public class DataGridPdfExportOption
    {
        public DataGridPdfExportOption()
        {
        }

        public int StartPageIndex { get; set; }
        public bool RepeatHeaders { get; set; } = true;
        public bool ApplyGridStyle { get; set; }
        public GridLineType GridLineType { get; set; }
        public bool FitAllColumnsInOnePage { get; set; }
        public bool ExportAllPages { get; set; } = true;
        public bool ExportStackedHeaders { get; set; }
        public bool ExportUnboundRows { get; set; }
        public bool ExportRowHeight { get; set; }
        public bool ExportColumnWidth { get; set; }
        public PdfDocument PdfDocument { get; set; }
    }

    public class DataGridCellPdfExportingEventArgs : EventArgs
    {
        internal DataGridCellPdfExportingEventArgs(PdfGridCell cell, string columnName, ExportCellType cellType, object cellValue)
        {
            PdfGridCell = cell;
            ColumnName = columnName;
            CellType = cellType;
            CellValue = cellValue;
        }

        public PdfGridCell PdfGridCell { get; }
        public string ColumnName { get; }
        public ExportCellType CellType { get; }
        public object CellValue { get; set; }
    }

    public class DataGridRowPdfExportingEventArgs : EventArgs
    {
        internal DataGridRowPdfExportingEventArgs(ExportRowType rowType, RecordEntry record, PdfGridRow row)
        {
            RowType = rowType;
            Record = record;
            PdfRow = row;
        }

        public ExportRowType RowType { get; }
        public RecordEntry Record { get; }
        public PdfGridRow PdfRow { get; }
    }

    public class DataGridPdfExportingController
    {
        public DataGridPdfExportingController()
        {
        }

        public event EventHandler<DataGridCellPdfExportingEventArgs> CellExporting;
        public event EventHandler<DataGridRowPdfExportingEventArgs> RowExporting;

        /// <summary>The PdfGrid being built by the current export.</summary>
        public PdfGrid PdfGrid { get; private set; }

        /// <summary>
        /// Of the options, this stub reads only RepeatHeaders, GridLineType, ApplyGridStyle,
        /// ExportColumnWidth and ExportUnboundRows. It ignores StartPageIndex,
        /// FitAllColumnsInOnePage, ExportAllPages, ExportStackedHeaders, ExportRowHeight, the
        /// document argument and the option's PdfDocument. Syncfusion's exporter honours such
        /// settings, for example by writing stacked header rows.
        /// </summary>
        public PdfGrid ExportToPdfGrid(SfDataGrid g, object view, DataGridPdfExportOption o, PdfDocument d)
        {
            var columns = g.Columns;
            var records = view as IEnumerable<RecordEntry> ?? g.Records;
            var style = o.ApplyGridStyle ? g.GridStyle : null;

            PdfGrid = new PdfGrid { RepeatHeader = o.RepeatHeaders, Borders = o.GridLineType == GridLineType.Both };
            PdfGrid.Columns.Add(columns.Count);

            if (o.ExportColumnWidth)
            {
                for (var c = 0; c < columns.Count; c++)
                {
                    PdfGrid.Columns[c].Width = (float)columns[c].ActualWidth;
                }
            }

            var header = PdfGrid.AddRow(PdfGrid.Headers);

            for (var c = 0; c < columns.Count; c++)
            {
                var cell = header.Cells[c];
                cell.Alignment = Alignment(columns[c].HeaderTextAlignment);
                Colour(cell, style?.GetHeaderBackgroundColor(), style?.GetHeaderForegroundColor());
                cell.Value = Raise(cell, columns[c], ExportCellType.HeaderCell, columns[c].Header);
            }

            foreach (var record in records)
            {
                var row = PdfGrid.AddRow(PdfGrid.Rows);

                for (var c = 0; c < columns.Count; c++)
                {
                    row.Cells[c].Alignment = Alignment(columns[c].TextAlignment);
                    Colour(row.Cells[c], null, style?.GetRecordForegroundColor());
                    ExportCellValue(g, record, columns[c], row.Cells[c], o);
                }

                RowExporting?.Invoke(this, new DataGridRowPdfExportingEventArgs(ExportRowType.RecordRow, record, row));
            }

            for (var u = 0; o.ExportUnboundRows && u < g.UnboundRows.Count; u++)
            {
                var row = PdfGrid.AddRow(PdfGrid.Rows);

                for (var c = 0; c < columns.Count; c++)
                {
                    var cell = row.Cells[c];
                    cell.Alignment = Alignment(columns[c].TextAlignment);
                    Colour(cell, style?.GetUnboundRowBackgroundColor(), style?.GetUnboundRowForegroundColor());
                    cell.Value = Raise(cell, columns[c], ExportCellType.TableSummaryCell, columns[c].Display(g.UnboundValue(u, c)));
                }
            }

            return PdfGrid;
        }

        /// <summary>Puts the record's value, as the column shows it, into the cell (after CellExporting).</summary>
        protected virtual void ExportCellValue(SfDataGrid dataGrid, RecordEntry record, GridColumn column, PdfGridCell cell, DataGridPdfExportOption option, object paged = null)
        {
            var text = record == null ? "" : column.Display(column.ValueOf(record.Data));
            cell.Value = Raise(cell, column, ExportCellType.RecordCell, text);
        }

        object Raise(PdfGridCell cell, GridColumn column, ExportCellType type, object value)
        {
            var args = new DataGridCellPdfExportingEventArgs(cell, column.MappingName, type, value);
            CellExporting?.Invoke(this, args);
            return args.CellValue;
        }

        static XStringAlignment Alignment(TextAlignment alignment)
        {
            return alignment == TextAlignment.Center ? XStringAlignment.Center : alignment == TextAlignment.End ? XStringAlignment.Far : XStringAlignment.Near;
        }

        static void Colour(PdfGridCell cell, Color? background, Color? foreground)
        {
            if (background.HasValue && background.Value.A > 0)
            {
                cell.Style.BackgroundBrush = new PdfSolidBrush(Pdf(background.Value));
            }

            if (foreground.HasValue && foreground.Value.A > 0)
            {
                cell.Style.TextBrush = new PdfSolidBrush(Pdf(foreground.Value));
            }
        }

        static PdfColor Pdf(Color color)
        {
            return new PdfColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
        }
    }
}
