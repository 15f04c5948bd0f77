/*
 * Tallies efficiency stats into per-player rows and a totals row for a grid. Each stat's value is
 * an index that marks it as an attempt, a conversion or an error. CalculateRow counts the stat
 * under that kind and in Count, then recomputes the error, conversion and efficiency ratios over
 * Count, for both the player's row and totalRow. PopulateTotals formats the totals by column, and
 * Format adds the matching columns, with some titles taken from the metric's Label2.
 */
using System;

namespace jalraDex
{
    public class PluginPercentEfficiencyGrid : PluginGrid
    {
        /// <summary>
        /// Member order gives the column indexes, so it must agree with GetColumnCount's 8 and with
        /// the order in which Format adds columns.
        /// </summary>
        private enum ColumnName { Player, Attempts, Conversions, Errors, Count, ErrorPct, ConversionPct, EfficiencyPct };
        /// <summary>
        /// Must keep the same order as PluginPercentEfficiencyView.ValueIndex, because stat values
        /// are those integer indexes.
        /// </summary>
        private enum ValueIndex { Attempt, Conversion, Error };

        protected override int GetColumnCount()
        {
            return 8;
        }

        protected override PluginData CreateRow()
        {
            return new PluginPercentEfficiencyData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var row = data as PluginPercentEfficiencyData;
            var valueIndex = (ValueIndex)(int)stat.Value;

            // Count is raised before the divisions below, so it is at least 1 and none of them
            // divides by zero.
            row.Count++;
            switch(valueIndex)
            {
                case ValueIndex.Attempt: row.Attempts++; break;
                case ValueIndex.Conversion: row.Conversions++; break;
                case ValueIndex.Error: row.Errors++; break;
            }
            row.ErrorPct = row.Errors / row.Count;
            row.ConversionPct = row.Conversions / row.Count;
            // Errors count against conversions: 4 attempts, 3 conversions and 1 error give Count 8
            // and an efficiency of (3 - 1) / 8 = 0.25.
            row.EfficiencyPct = (row.Conversions - row.Errors) / row.Count;

            var total = totalRow as PluginPercentEfficiencyData;
            total.Count++;
            switch (valueIndex)
            {
                case ValueIndex.Attempt: total.Attempts++; break;
                case ValueIndex.Conversion: total.Conversions++; break;
                case ValueIndex.Error: total.Errors++; break;
            }
            total.ErrorPct = total.Errors / total.Count;
            total.ConversionPct = total.Conversions / total.Count;
            total.EfficiencyPct = (total.Conversions - total.Errors) / total.Count;
        }

        protected override object PopulateTotals(int column)
        {
            var totals = totalRow as PluginPercentEfficiencyData;

            switch ((ColumnName)column)
            {
                case ColumnName.Player: return totalStr;
                case ColumnName.Attempts: return totals.Attempts;
                case ColumnName.Conversions: return totals.Conversions;
                case ColumnName.Errors: return totals.Errors;
                case ColumnName.Count: return totals.Count;
                // P1 shows a ratio as a percentage with one decimal, so 0.125 becomes 12.5
                // percent, while efficiency is a plain number with three decimals, such as 0.250.
                case ColumnName.ErrorPct: return totals.ErrorPct.ToString("P1");
                case ColumnName.ConversionPct: return totals.ConversionPct.ToString("P1");
                case ColumnName.EfficiencyPct: return totals.EfficiencyPct.ToString("N3");
            }

            return null;
        }

        protected override void Format()
        {
            base.Format();

            // The upper-cased label titles both the conversions column and its percentage column.
            var CONV = metric.Label2.ToUpper();

            var att = new IntColumn { Key = "Attempts", Resource = "grid.attempt" };
            StyleColumn(att);
            Add(att);

            var con = new IntColumn { Key = "Conversions", Text = CONV };
            StyleColumn(con);
            Add(con);

            var err = new IntColumn { Key = "Errors", Resource = "grid.error" };
            StyleColumn(err);
            Add(err);

            var count = new IntColumn { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            var errPct = new PercentColumn { Key = "ErrorPct", Resource = "grid.pct.error" };
            StyleColumn(errPct);
            Add(errPct);

            var convPct = new PercentColumn { Key = "ConversionPct", Text = $"{CONV} %" };
            StyleColumn(convPct);
            Add(convPct);

            var eff = new FixedColumn { Key = "EfficiencyPct", Resource = "grid.efficiency" };
            StyleColumn(eff);
            Add(eff);
        }

    }
}
