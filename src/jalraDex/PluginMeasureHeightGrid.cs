/*
 * Builds a report grid of height measurements with one row per player and a totals row.
 * CalculateRow is fed one stat at a time. It keeps each row's count, min, max, running total and
 * average, along with text forms of them from FromInches, and in the same pass folds the stat into
 * the shared totals row. Format adds a count column, then either number columns or text columns
 * depending on the metric's units. PopulateTotals picks the matching form for each totals cell.
 */
using static jalraDex.StatResources;
using static TorvoVik.Utils.DXUnits;

namespace jalraDex
{
    public class PluginMeasureHeightGrid : PluginGrid
    {
        # region Private constants

        /// <summary>
        /// PopulateTotals casts the column index to this enum, so the member order has to match the
        /// order of the grid's columns.
        /// </summary>
        private enum ColumnName
        {
            Player,
            Count,
            Min,
            Max,
            Average
        }

        # endregion

        # region Protected methods

        /// <summary>
        /// Matches the five ColumnName members.
        /// </summary>
        protected override int GetColumnCount()
        {
            return 5;
        }

        protected override PluginData CreateRow()
        {
            return new PluginMeasureHeightData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var heightData = data as PluginMeasureHeightData;
            var value = (float)stat.Value;

            heightData.Count += 1;
            // The first value replaces the starting Min and Max; later ones move them outwards.
            heightData.Min = heightData.Count == 1 || value < heightData.Min ? value : heightData.Min;
            heightData.Max = heightData.Count == 1 || value > heightData.Max ? value : heightData.Max;
            heightData.Total += value;
            // For example, values of 60, 66 and 72 give Count 3, Total 198 and Average 66.
            heightData.Average = heightData.Total / heightData.Count;
            heightData.MinStr = FromInches(heightData.Min);
            heightData.MaxStr = FromInches(heightData.Max);
            heightData.TotalStr = FromInches(heightData.Total);
            heightData.AverageStr = FromInches(heightData.Average);
            
            // In the totals row, Count counts stats across every player. Its Min and Max are
            // compared against this row's extremes, which already include the new value.
            var totalRow = this.totalRow as PluginMeasureHeightData;
            
            totalRow.Count += 1;
            totalRow.Min = totalRow.Count == 1 || heightData.Min < totalRow.Min ? heightData.Min : totalRow.Min;
            totalRow.Max = totalRow.Count == 1 || heightData.Max > totalRow.Max ? heightData.Max : totalRow.Max;
            totalRow.Total += value;
            totalRow.Average = totalRow.Total / totalRow.Count;
            totalRow.MinStr = FromInches(totalRow.Min);
            totalRow.MaxStr = FromInches(totalRow.Max);
            totalRow.TotalStr = FromInches(totalRow.Total);
            totalRow.AverageStr = FromInches(totalRow.Average);
        }

        /// <summary>
        /// With short units, Min and Max are returned as raw numbers and Average as a string in the
        /// app's float format. Otherwise all three come from the FromInches strings. Indexes past
        /// Average give null.
        /// </summary>
        protected override object PopulateTotals(int column)
        {
            var totalsData = this.totalRow as PluginMeasureHeightData;
            var isShortUnits = metric.Units == Metric.UnitsShort;
            object value;

            switch ((ColumnName)column)
            {
                case ColumnName.Player:
                    value = totalStr;
                    break;
                case ColumnName.Count:
                    value = totalsData.Count;
                    break;
                case ColumnName.Min:
                    value = isShortUnits ? (object)totalsData.Min : totalsData.MinStr;
                    break;
                case ColumnName.Max:
                    value = isShortUnits ? (object)totalsData.Max : totalsData.MaxStr;
                    break;
                case ColumnName.Average:
                    value = isShortUnits ? totalsData.Average.ToString(Shell.Settings.FloatFormat) : totalsData.AverageStr;
                    break;
                default:
                    value = null;
                    break;
            }

            return value;
        }

        protected override void Format()
        {
            base.Format();

            var countColumn = new IntColumn { Key = "Count", Resource = "grid.count" };

            StyleColumn(countColumn);
            Add(countColumn);

            // Units that are neither short nor long get no min, max or average columns.
            var unitsResource = metric.Units;

            if (unitsResource == Metric.UnitsShort)
            {
                FormatShort();
            }
            else if (unitsResource == Metric.UnitsLong)
            {
                FormatLong();
            }
        }

        # endregion

        # region Private methods

        private void FormatShort()
        {
            var minColumn = new FloatColumn { MappingName = "Min", Resource = "grid.min" };

            StyleColumn(minColumn);
            Add(minColumn);

            var maxColumn = new FloatColumn { Key = "Max", Resource = "grid.max" };

            StyleColumn(maxColumn);
            Add(maxColumn);

            var avgColumn = new FloatColumn { Key = "Average", Resource = "grid.average" };

            StyleColumn(avgColumn);
            Add(avgColumn);
        }

        private void FormatLong()
        {
            var minColumn = new TextColumn { Key = "MinStr", Resource = "grid.min" };

            StyleColumn(minColumn);
            Add(minColumn);

            var maxColumn = new TextColumn { Key = "MaxStr", Resource = "grid.max" };

            StyleColumn(maxColumn);
            Add(maxColumn);

            var avgColumn = new TextColumn { Key = "AverageStr", Resource = "grid.average" };

            StyleColumn(avgColumn);
            Add(avgColumn);
        }

        # endregion
    }
}
