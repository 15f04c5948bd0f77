// Stand-in for Syncfusion.Pdf.Grid (Syncfusion PDF library): a table of header and data rows drawn with
// PdfSharpCore, continuing on new pages of the document when it runs past the bottom of a page.
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharpCore.Drawing;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Grid
{
    public class PdfPaddings
    {
        internal readonly float Left;
        internal readonly float Right;
        internal readonly float Top;
        internal readonly float Bottom;

        public PdfPaddings(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
    }

    public class PdfGridStyle
    {
        public PdfPaddings CellPadding { get; set; } = new PdfPaddings(2, 2, 1, 1);
        /// <summary>
        /// CellSpacing is stored but never read when drawing, so cells in this stub always touch,
        /// whereas Syncfusion leaves this gap between cells.
        /// </summary>
        public float CellSpacing { get; set; }
    }

    public class PdfGridCellStyle
    {
        public PdfFont Font { get; set; }
        public PdfBrush BackgroundBrush { get; set; }
        internal PdfBrush TextBrush;
    }

    public class PdfGridRowStyle
    {
        public PdfBrush BackgroundBrush { get; set; }
    }

    public class PdfGridCell
    {
        public PdfGridCellStyle Style { get; set; } = new PdfGridCellStyle();
        internal object Value;
        internal XStringAlignment Alignment = XStringAlignment.Near;
    }

    public class PdfGridRow
    {
        internal readonly List<PdfGridCell> Cells = new List<PdfGridCell>();

        internal PdfGridRow(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Cells.Add(new PdfGridCell());
            }
        }

        public PdfGridRowStyle Style { get; set; } = new PdfGridRowStyle();
    }

    public class PdfGridColumn
    {
        /// <summary>0 leaves the width to the grid: it shares out what the set widths leave.</summary>
        public float Width { get; set; }
    }

    public class PdfGridColumnCollection
    {
        readonly List<PdfGridColumn> columns = new List<PdfGridColumn>();

        internal PdfGridColumnCollection()
        {
        }

        public PdfGridColumn this[int i] => columns[i];

        public int Count => columns.Count;

        internal void Add(int count)
        {
            for (var i = 0; i < count; i++)
            {
                columns.Add(new PdfGridColumn());
            }
        }
    }

    public class PdfGridLayoutFormat : PdfLayoutFormat
    {
        public PdfGridLayoutFormat()
        {
        }
    }

    public class PdfGridLayoutResult : PdfLayoutResult
    {
        internal PdfGridLayoutResult(PdfPage page, RectangleF bounds) : base(page, bounds)
        {
        }
    }

    public class PdfGrid
    {
        internal readonly List<PdfGridRow> Headers = new List<PdfGridRow>();
        internal readonly List<PdfGridRow> Rows = new List<PdfGridRow>();
        /// <summary>
        /// Fixed to true, so header rows are always drawn again at the top of each new page the
        /// grid runs onto, whereas in Syncfusion, RepeatHeader is false unless it is set.
        /// </summary>
        internal bool RepeatHeader = true;
        internal bool Borders = true;

        public PdfGrid()
        {
        }

        public PdfGridStyle Style { get; set; } = new PdfGridStyle();

        public PdfGridColumnCollection Columns { get; } = new PdfGridColumnCollection();

        internal PdfGridRow AddRow(List<PdfGridRow> rows)
        {
            var row = new PdfGridRow(Columns.Count);
            rows.Add(row);
            return row;
        }

        public PdfGridLayoutResult Draw(PdfPage page, PointF location, PdfGridLayoutFormat format)
        {
            var x = location.X;
            var y = location.Y;
            var top = y;
            var widths = Widths(page.GetClientSize().Width - x);
            var height = page.GetClientSize().Height;
            var onPage = 0;

            foreach (var header in Headers)
            {
                y += DrawRow(page, header, x, y, widths);
            }

            foreach (var row in Rows)
            {
                var rowHeight = RowHeight(page.Graphics, row, widths);

                // A row taller than the space left starts a new page, but a row that does not fit
                // even on an empty page is drawn whole and runs past the bottom margin, whereas
                // Syncfusion can split a row across pages.
                if (y + rowHeight > height && (onPage > 0 || top > 0))
                {
                    page = page.Document.Pages.Add();
                    y = top = 0;
                    onPage = 0;
                    height = page.GetClientSize().Height;

                    foreach (var header in RepeatHeader ? Headers : new List<PdfGridRow>())
                    {
                        y += DrawRow(page, header, x, y, widths);
                    }
                }

                y += DrawRow(page, row, x, y, widths);
                onPage++;
            }

            return new PdfGridLayoutResult(page, new RectangleF(x, top, widths.Sum(), y - top));
        }

        /// <summary>Set widths stay, the others share what is left; the whole shrinks to fit the page.</summary>
        float[] Widths(float available)
        {
            var widths = new float[Columns.Count];
            var set = 0f;
            var unset = 0;

            for (var i = 0; i < widths.Length; i++)
            {
                widths[i] = Columns[i].Width;
                set += Math.Max(0, widths[i]);
                unset += widths[i] > 0 ? 0 : 1;
            }

            var share = unset > 0 ? Math.Max(available - set, 20 * unset) / unset : 0;

            for (var i = 0; i < widths.Length; i++)
            {
                widths[i] = widths[i] > 0 ? widths[i] : share;
            }

            var total = widths.Sum();

            if (total > available && total > 0)
            {
                for (var i = 0; i < widths.Length; i++)
                {
                    widths[i] *= available / total;
                }
            }

            return widths;
        }

        XFont FontOf(PdfGridCell cell)
        {
            return cell.Style.Font?.Font ?? FontStore.Default(8);
        }

        string TextOf(PdfGridCell cell)
        {
            return cell.Value?.ToString() ?? "";
        }

        float RowHeight(PdfGraphics graphics, PdfGridRow row, float[] widths)
        {
            var padding = Style.CellPadding ?? new PdfPaddings(0, 0, 0, 0);
            var height = 0f;

            for (var i = 0; i < row.Cells.Count; i++)
            {
                var font = FontOf(row.Cells[i]);
                var lines = graphics.Wrap(TextOf(row.Cells[i]), font, widths[i] - padding.Left - padding.Right).Count;
                height = Math.Max(height, lines * (float)font.GetHeight());
            }

            return height + padding.Top + padding.Bottom;
        }

        float DrawRow(PdfPage page, PdfGridRow row, float x, float y, float[] widths)
        {
            var graphics = page.Graphics;
            var g = graphics.X;
            var padding = Style.CellPadding ?? new PdfPaddings(0, 0, 0, 0);
            var height = RowHeight(graphics, row, widths);
            var left = x;

            for (var i = 0; i < row.Cells.Count; i++)
            {
                var cell = row.Cells[i];
                var rect = new XRect(left, y, widths[i], height);
                var background = cell.Style.BackgroundBrush ?? row.Style?.BackgroundBrush;

                if (background != null)
                {
                    g.DrawRectangle(background.ToX(), rect);
                }

                if (Borders)
                {
                    g.DrawRectangle(new XPen(XColors.Black, 0.5), rect);
                }

                var font = FontOf(cell);
                var brush = cell.Style.TextBrush?.ToX() ?? XBrushes.Black;
                var inner = widths[i] - padding.Left - padding.Right;
                var lines = graphics.Wrap(TextOf(cell), font, inner);
                var format = new XStringFormat { Alignment = cell.Alignment, LineAlignment = XLineAlignment.Near };

                g.Save();
                g.IntersectClip(rect);

                for (var l = 0; l < lines.Count; l++)
                {
                    var line = new XRect(left + padding.Left, y + padding.Top + l * font.GetHeight(), Math.Max(inner, 1), font.GetHeight());
                    g.DrawString(lines[l], font, brush, line, format);
                }

                g.Restore();
                left += widths[i];
            }

            return height;
        }
    }
}
