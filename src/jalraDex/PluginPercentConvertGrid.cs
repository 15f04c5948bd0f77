/*
 * Supplies a PluginGrid with per-player attempt and conversion tallies plus a totals row. Each
 * stat's value is a ValueIndex: 0 for an attempt and 1 for a conversion, matching the enum in
 * PluginPercentConvertView. CalculateRow updates the player's row and totalRow together,
 * PopulateTotals maps a totals column through ColumnName, and Format titles two columns from
 * metric.Label2.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;
using System;

namespace jalraDex {
    public class PluginPercentConvertGrid : PluginGrid {
        protected override int GetColumnCount() {
            return 5;
        }

        protected override PluginData CreateRow() {
            return new PluginPercentConvertData();
        }

        /// <summary>
        /// Count rises for every stat while only the matching tally rises, so a value other than 0
        /// or 1 is counted without being an attempt or a conversion. Example: three attempts and
        /// one conversion give Count 4 and Percent 0.25.
        /// </summary>
        protected override void CalculateRow(Stat stat, PluginData data) {
            PluginPercentConvertData row = data as PluginPercentConvertData;
            float val = stat.Value.Value;

            row.Count++;
            // The cast truncates the float to an int, so 1.0 selects Conversion.
            switch ((ValueIndex) val) {
                case ValueIndex.Attempt:
                    row.Attempts++;
                    break;
                case ValueIndex.Conversion:
                    row.Conversions++;
                    break;
            }
            row.Percent = row.Conversions / row.Count;

            PluginPercentConvertData total = (PluginPercentConvertData) totalRow;
            total.Count++;
            switch ((ValueIndex) val) {
                case ValueIndex.Attempt:
                    total.Attempts++;
                    break;
                case ValueIndex.Conversion:
                    total.Conversions++;
                    break;
            }
            total.Percent = total.Conversions / total.Count;
        }

        /// <summary>
        /// The other cells are raw floats; an unknown index returns null.
        /// </summary>
        protected override object PopulateTotals(int column) {
            PluginPercentConvertData data = (PluginPercentConvertData) totalRow;

            object value;
            switch ((ColumnName) column) {
                case ColumnName.Player:
                    value = totalStr;
                    break;
                case ColumnName.Attempts:
                    value = data.Attempts;
                    break;
                case ColumnName.Conversions:
                    value = data.Conversions;
                    break;
                case ColumnName.Count:
                    value = data.Count;
                    break;
                case ColumnName.Percent:
                    // P1 multiplies by 100 and keeps one decimal, so 0.25 becomes 25.0 followed by
                    // the culture's percent sign.
                    value = data.Percent.ToString("P1");
                    break;
                default:
                    value = null;
                    break;
            }
            return value;
        }

        protected override void Format() {
            base.Format();

            var attempts = new IntColumn() { Key = "Attempts", Resource = "grid.attempt" };
            StyleColumn(attempts);
            Add(attempts);

            // metric.Label2 must be set, as the entry form requires, because ToUpper is called on
            // it.
            String label = metric.Label2.ToUpper();
            var conversions = new IntColumn() { Key = "Conversions", Text = label };
            StyleColumn(conversions);
            Add(conversions);

            var count = new IntColumn() { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            String percentStr = metric.Label2.ToUpper() + " " + DXString.Get("grid.pct");
            var percent = new PercentColumn() { Key = "Percent", Text = percentStr };
            StyleColumn(percent);
            Add(percent);
        }

        private enum ColumnName {
            Player,
            Attempts,
            Conversions,
            Count,
            Percent
        }

        private enum ValueIndex {
            Attempt,
            Conversion
        }
    }
}
