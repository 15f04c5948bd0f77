/*
 * Supplies a PluginGrid with per-player speed rows and a totals row. CalculateRow folds each
 * stat's value into that player's PluginMeasureSpeedData and into the shared totalRow at the same
 * time. PopulateTotals turns a column index into a totals cell, and Format appends Count, Min, Max
 * and Average columns. The ColumnName enum has five members to match GetColumnCount and fixes
 * which index means which figure, with Player at 0.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;

namespace jalraDex {
    public class PluginMeasureSpeedGrid : PluginGrid {
        protected override int GetColumnCount() {
            return 5;
        }

        protected override PluginData CreateRow() {
            return new PluginMeasureSpeedData();
        }

        /// <summary>
        /// Reads stat.Value without a null check, so every stat that reaches here needs a value.
        /// Example: values 20 then 25 give Count 2, Min 20, Max 25, Total 45 and Average 22.5.
        /// </summary>
        protected override void CalculateRow(Stat stat, PluginData data) {
            PluginMeasureSpeedData row = data as PluginMeasureSpeedData;
            float val = stat.Value.Value;
            row.Count += 1;
            row.MinValue = val < row.MinValue ? val : row.MinValue;
            row.MaxValue = val > row.MaxValue ? val : row.MaxValue;
            row.Min = row.MinValue;
            row.Max = row.MaxValue;
            row.Total += val;
            row.Average = row.Total / row.Count;

            // totalRow is cast directly, so it must be a PluginMeasureSpeedData. Comparing against
            // row.Min and row.Max still yields the overall extremes, because each row's extremes
            // already include val.
            PluginMeasureSpeedData total = (PluginMeasureSpeedData) totalRow;
            total.Count += 1;
            total.MinValue = row.Min < total.MinValue ? row.Min : total.MinValue;
            total.MaxValue = row.Max > total.MaxValue ? row.Max : total.MaxValue;
            total.Min = total.MinValue;
            total.Max = total.MaxValue;
            total.Total += val;
            total.Average = total.Total / total.Count;
        }

        /// <summary>
        /// Only Average comes back as a string, formatted with Shell.Settings.FloatFormat; the
        /// other cells are raw floats, and an unknown index gives null.
        /// </summary>
        protected override object PopulateTotals(int column) {
            PluginMeasureSpeedData data = (PluginMeasureSpeedData) totalRow;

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

            var countColumn = new IntColumn() { Key = "Count", Resource = "grid.count" };
            StyleColumn(countColumn);
            Add(countColumn);

            var minColumn = new FloatColumn() { Key = "Min", Resource = "grid.min" };
            StyleColumn(minColumn);
            Add(minColumn);

            var maxColumn = new FloatColumn() { Key = "Max", Resource = "grid.max" };
            StyleColumn(maxColumn);
            Add(maxColumn);

            var avgColumn = new FloatColumn() { Key = "Average", Resource = "grid.average" };
            StyleColumn(avgColumn);
            Add(avgColumn);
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
