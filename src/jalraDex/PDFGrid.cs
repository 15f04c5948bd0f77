/*
 * Draws a GridCard's title and grid into a PDF document, continuing from a given y and paging as
 * needed, and returns the y where the grid ends. The page field holds the page being drawn on and
 * persists between Draw calls. While the grid is laid out, a PageAdded handler moves it to each
 * new page, so the next Draw starts where this one ended. Export callbacks shade alternate rows,
 * highlight the last column, bold headers and summaries, and reformat numeric summaries.
 * ExportController fixes the first and last column widths.
 */
using System;
using System.Linq;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using Syncfusion.Data;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfDataGrid.XForms.Exporting;
namespace jalraDex
{
    ///****************************************************************************
    /// <summary>
    /// Class used for plugin generation of a PDF grid.
    /// </summary>
    ///****************************************************************************
    public class PDFGrid
    {
		private PdfPage page;
        private readonly PdfFont regularFont;
		private readonly PdfFont boldFont;
        /// <summary>
        /// Set by each Draw and read by the export callbacks, so one PDFGrid draws one card at a
        /// time.
        /// </summary>
        private PluginGrid grid;

        ///************************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///************************************************************************
        public PDFGrid()
        {
			regularFont = PDFUtils.GetFont(PDFUtils.RegularFont, 8);
			boldFont = PDFUtils.GetFont(PDFUtils.BoldFont, 8);
		}

        ///************************************************************************
        /// <summary>
        /// Draw the grid.
        /// </summary>
        ///************************************************************************
        public float Draw(PdfDocument document, GridCard card, float y)
        {
            grid = card.Grid;

            // The first Draw starts on the document's last page; later ones keep the page left by
            // the previous draw.
            if (page == null)
            {
			    page = document.Pages[document.PageCount - 1];
            }

            float ny = y;
            SizeF size = page.GetClientSize();

            // If the title would cross the page bottom, drawing moves to a new page at the top.
            // With client height 700 and TitleHt 20, y 690 moves on and y 680 stays.
            if (ny + PDFReport.TitleHt > size.Height)
            {
                page = document.Pages.Add();
                ny = 0;
            }

            // Subscribed only for this draw and removed after it. Pages added by pagination then
            // update page, and repeated Draw calls don't stack handlers.
            document.Pages.PageAdded += PageAdded;

            // DrawText's result becomes the y under the title.
            ny = PDFUtils.DrawText(page, card.Title, PDFUtils.BoldFont, 12, PDFUtils.GetColor(DXStyle.Dark1), 0, ny);

            ExportController controller = new ExportController();
            controller.RowExporting += RowExporting;
            controller.CellExporting += CellExporting;

            // Headers repeat on each page, and the grid's own styling, stacked headers and row
            // heights are carried over.
            DataGridPdfExportOption option = new DataGridPdfExportOption
            {
                StartPageIndex = 1,
                RepeatHeaders = true,
                ApplyGridStyle = true,
                GridLineType = GridLineType.Both,
                FitAllColumnsInOnePage = false,
                ExportAllPages = true,
                ExportStackedHeaders = true,
                ExportUnboundRows = true,
                ExportRowHeight = true,
                ExportColumnWidth = false,
                PdfDocument = document
            };

            PdfGrid pdfGrid = controller.ExportToPdfGrid(grid, grid.View, option, document);

            pdfGrid.Style = new PdfGridStyle
            {
                CellPadding = new PdfPaddings(5, 5, 1, 1),
                CellSpacing = 0
            };

            // Paginate lets the grid flow onto new pages, with columns fitted to the page width.
            // The grid sits TitleSpacing below the title and 1 in from the left.
            PdfGridLayoutFormat format = new PdfGridLayoutFormat { Break = PdfLayoutBreakType.FitColumnsToPage, Layout = PdfLayoutType.Paginate };
            ny += PDFReport.TitleSpacing;

            PdfGridLayoutResult result = pdfGrid.Draw(page, new PointF(1, ny), format);

            document.Pages.PageAdded -= PageAdded;
            // Bottom of the grid's bounds on the page where it ended, which page now also holds.
            return result.Bounds.Bottom;
        }

        ///************************************************************************
        /// <summary>
        /// Callback for page added.
        /// </summary>
        ///************************************************************************
        void PageAdded(object sender, PageAddedEventArgs args)
        {
            page = args.Page;
        }

        ///************************************************************************
        /// <summary>
        /// Callback for row exporting.
        /// </summary>
        ///************************************************************************
        private void RowExporting(object sender, DataGridRowPdfExportingEventArgs args)
        {
            if (args.RowType == ExportRowType.RecordRow)
            {
                int index = GridIndexResolver.ResolveToRowIndex(grid, args.Record.Data);
                // Rows alternate by resolved grid row index: an even index gets Light4 and an odd
                // one Light2, so indexes 1, 2, 3 give Light2, Light4, Light2.
                bool shade = index % 2 == 0;
                args.PdfRow.Style.BackgroundBrush = PDFUtils.GetBrush(shade ? DXStyle.Light4 : DXStyle.Light2);
            }
        }

        ///************************************************************************
        /// <summary>
        /// Callback for cell exporting.
        /// </summary>
        ///************************************************************************
        private void CellExporting(object sender, DataGridCellPdfExportingEventArgs args)
        {
            PdfGridCellStyle style = args.PdfGridCell.Style;
            string name = args.ColumnName;

            switch (args.CellType)
            {
                case ExportCellType.HeaderCell:
                case ExportCellType.StackedHeaderCell:
                    style.Font = boldFont;
                    break;
                case ExportCellType.RecordCell:
                    Columns columns = grid.Columns;
                    // The index of the last column resolves to Count - 1, so the highlighted
                    // column is the last one.
                    int index = columns.IndexOf(columns.LastOrDefault());
                    bool last = columns[index].MappingName == name;
                    if (last)
                    {
                        style.BackgroundBrush = PDFUtils.GetBrush(DXStyle.Accent2);
                    }
                    style.Font = last ? boldFont : regularFont;
                    break;
                case ExportCellType.TableSummaryCell:
                    style.Font = boldFont;

                    // Summary text is parsed back and reformatted by the column so it matches that
                    // column's format. When GetNumericColumn gives null, the exported text stays
                    // as it is.
                    NumericColumn column = grid.GetNumericColumn(name);
                    if (column != null)
                    {
                        string text = args.CellValue.ToString();
                        args.CellValue = column.Parse(text);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    ///****************************************************************************
    /// <summary>
    /// Controller class for exporting a grid.
    /// </summary>
    ///****************************************************************************
    internal class ExportController : DataGridPdfExportingController
    {
        ///************************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///************************************************************************
        public ExportController() : base()
        {
        }

        ///************************************************************************
        /// <summary>
        /// Export the cell value.
        /// </summary>
        ///************************************************************************
        protected override void ExportCellValue(SfDataGrid dataGrid, RecordEntry record, GridColumn column, PdfGridCell cell, DataGridPdfExportOption option, object paged = null)
        {
            base.ExportCellValue(dataGrid, record, column, cell, option, paged);
            // Runs after every exported cell, so the widths are reapplied each time. With a single
            // column, first and last are the same column and 75 wins.
            PdfGrid.Columns[0].Width = 140;
            int last = PdfGrid.Columns.Count - 1;
            PdfGrid.Columns[last].Width = 75;
        }
    }
}
