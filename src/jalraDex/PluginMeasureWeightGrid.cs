/*
 * Supplies a PluginGrid with per-player weight rows and a totals row. CalculateRow folds each
 * stat's value into that player's PluginMeasureWeightData and into the shared totalRow.
 * PopulateTotals maps a totals column index through ColumnName, and Format appends Count, Min, Max
 * and Average columns. Min and Max start at 0, so the first value has to set both.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;

namespace jalraDex {
    public class PluginMeasureWeightGrid : PluginGrid {
        protected override int GetColumnCount() {
            return 5;
        }

        protected override PluginData CreateRow() {
            return new PluginMeasureWeightData();
        }

        protected override void CalculateRow(Stat stat, PluginData data) {
            PluginMeasureWeightData row = data as PluginMeasureWeightData;
            float val = stat.Value.Value;
            row.Count += 1;
            // Count == 1 lets the first value replace the starting 0 for both extremes. For
            // example, values 80 then 75 give Min 75, Max 80 and Average 77.5.
            row.Min = row.Count == 1 || val < row.Min ? val : row.Min;
            row.Max = row.Count == 1 || val > row.Max ? val : row.Max;
            row.Total += val;
            row.Average = row.Total / row.Count;

            PluginMeasureWeightData total = (PluginMeasureWeightData) totalRow;
            total.Count += 1;
            // total.Count counts stats across all players, so the first stat in the grid seeds the
            // totals' extremes from its row.
            total.Min = total.Count == 1 || row.Min < total.Min ? row.Min : total.Min;
            total.Max = total.Count == 1 || row.Max > total.Max ? row.Max : total.Max;
            total.Total += val;
            total.Average = total.Total / total.Count;
        }

        /// <summary>
        /// Only Average comes back preformatted; the other cells are raw floats, and unknown
        /// indexes give null.
        /// </summary>
        protected override object PopulateTotals(int column) {
            PluginMeasureWeightData data = (PluginMeasureWeightData) totalRow;

            object value;
            switch ((ColumnName) column) {
                case ColumnName.Player:
                    value = totalStr;
                    break;
                case ColumnName.Count:
                    value = data.Count;
                    break;
                case ColumnName.Min:
                    value = data.Min;
                    break;
                case ColumnName.Max:
                    value = data.Max;
                    break;
                case ColumnName.Average:
                    value = data.Average.ToString(Shell.Settings.FloatFormat);
                    break;
                default:
                    value = null;
                    break;
            }
            return value;
        }

        protected override void Format() {
            base.Format();

            var count = new IntColumn() { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            // Min and Max are floats in the data but are shown through an IntColumn here.
            var min = new IntColumn() { Key = "Min", Resource = "grid.min" };
            StyleColumn(min);
            Add(min);

            var max = new IntColumn() { Key = "Max", Resource = "grid.max" };
            StyleColumn(max);
            Add(max);

            var average = new FloatColumn() { Key = "Average", Resource = "grid.average" };
            StyleColumn(average);
            Add(average);
        }

        private enum ColumnName {
            Player,
            Count,
            Min,
            Max,
            Average
        }
    }
}
