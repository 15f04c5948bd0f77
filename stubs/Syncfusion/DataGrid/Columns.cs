// Stand-in for Syncfusion.SfDataGrid.XForms (Syncfusion data grid): the grid's columns, which say what
// each column shows (MappingName, a property path of the row item such as "Count" or "Values[2]"),
// how it formats and sorts, and how its cells look.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using Syncfusion.Data;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer
    {
        None = 0,
        Auto = 1
    }

    public class Columns : ObservableCollection<GridColumn>
    {
    }

    public class GridColumn
    {
        internal SfDataGrid Grid;

        string mappingName;
        string headerText;
        string format;
        double width = double.NaN;
        double minimumWidth;
        ColumnSizer columnSizer;

        void Changed()
        {
            Grid?.Refresh();
        }

        public string MappingName { get => mappingName; set { mappingName = value; Changed(); } }
        public string HeaderText { get => headerText; set { headerText = value; Changed(); } }
        public string Format { get => format; set { format = value; Changed(); } }
        public double Width { get => width; set { width = value; Changed(); } }
        public double MinimumWidth { get => minimumWidth; set { minimumWidth = value; Changed(); } }
        public ColumnSizer ColumnSizer { get => columnSizer; set { columnSizer = value; Changed(); } }
        public bool AllowSorting { get; set; } = true;
        public DataReflectionMode SortMode { get; set; }

        public string HeaderFont { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public double HeaderCellTextSize { get; set; } = 14;
        public TextAlignment HeaderTextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; } = LineBreakMode.NoWrap;
        public Thickness Padding { get; set; } = new Thickness(5);
        public string RecordFont { get; set; }
        public FontAttributes FontAttribute { get; set; }
        public double CellTextSize { get; set; } = 14;
        public TextAlignment TextAlignment { get; set; }

        /// <summary>The width the grid gives the column: Width if set, else one that fits its texts (Auto) or 100.</summary>
        public double ActualWidth { get; internal set; }

        internal string Header => HeaderText ?? MappingName;

        /// <summary>Reads the column's value from a row item by following MappingName.</summary>
        internal object ValueOf(object item)
        {
            object value = item;

            foreach (var part in (MappingName ?? "").Split('.'))
            {
                if (value == null || part.Length == 0)
                {
                    return value;
                }

                var name = part;
                var index = -1;
                var open = part.IndexOf('[');

                if (open >= 0)
                {
                    name = part.Substring(0, open);
                    index = int.Parse(part.Substring(open + 1, part.IndexOf(']') - open - 1), CultureInfo.InvariantCulture);
                }

                if (name.Length > 0)
                {
                    var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    var field = property == null ? value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance) : null;
                    value = property != null ? property.GetValue(value) : field?.GetValue(value);
                }

                if (index >= 0 && value is IList list)
                {
                    value = index < list.Count ? list[index] : null;
                }
            }

            return value;
        }

        /// <summary>The text a cell of this column shows for a value.</summary>
        internal virtual string Display(object value)
        {
            if (value == null)
            {
                return "";
            }

            if (value is string text)
            {
                return text;
            }

            if (!string.IsNullOrEmpty(Format) && value is IFormattable formattable)
            {
                return formattable.ToString(Format, CultureInfo.CurrentCulture);
            }

            return value.ToString();
        }
    }

    public class GridTextColumn : GridColumn
    {
        public GridTextColumn()
        {
        }
    }

    public class GridNumericColumn : GridColumn
    {
        public GridNumericColumn()
        {
        }

        public int NumberDecimalDigits { get; set; } = 2;

        internal override string Display(object value)
        {
            if (string.IsNullOrEmpty(Format) && value is IFormattable formattable && !(value is string))
            {
                return formattable.ToString("N" + NumberDecimalDigits, CultureInfo.CurrentCulture);
            }

            return base.Display(value);
        }
    }
}
