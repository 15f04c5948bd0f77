
/*
 * Tallies stats that can add or subtract into per-player rows and a totals row for a grid.
 * CalculateRow sorts each stat by its sign into Subs or Adds, counts every stat and sums the
 * values, and applies the same changes to the player's row and to totalRow. PopulateTotals reads
 * totalRow back by column, and Format adds the Subs, Adds and Count columns followed by the total
 * column.
 */
namespace jalraDex
{
    public class PluginCountAddSubGrid : PluginGrid
    {
        /// <summary>
        /// Member order gives the column indexes, matching the five columns GetColumnCount reports
        /// and the order in which Format adds them.
        /// </summary>
        private enum ColumnName { Player, Subs, Adds, Count, Total };

        protected override int GetColumnCount()
        {
            return 5;
        }

        protected override PluginData CreateRow()
        {
            // Rows are PluginCountAddSubData, and CalculateRow and PopulateTotals cast to that
            // same type, so all three must stay in step.
            return new PluginCountAddSubData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var row = data as PluginCountAddSubData;
            float value = (float)stat.Value;
            // A zero value counts toward neither Subs nor Adds but still toward Count: values 2,
            // -1 and 0 give Subs 1, Adds 1, Count 3 and Total 1.
            float subValue = value < 0 ? 1 : 0;
            float addValue = value > 0 ? 1 : 0;

            row.Subs += subValue;
            row.Adds += addValue;
            row.Count += 1;
            row.Total += value;

            var total = totalRow as PluginCountAddSubData;
            total.Subs += subValue;
            total.Adds += addValue;
            total.Count += 1;
            total.Total += value;
        }

        protected override object PopulateTotals(int column)
        {
            var totals = totalRow as PluginCountAddSubData;

            switch ((ColumnName)column)
            {
                case ColumnName.Player: return totalStr;
                case ColumnName.Subs: return totals.Subs;
                case ColumnName.Adds: return totals.Adds;
                case ColumnName.Count: return totals.Count;
                case ColumnName.Total: return totals.Total;
            }

            // Column indexes beyond the enum return null.
            return null;
        }

        protected override void Format()
        {
            base.Format();

            var subs = new IntColumn { Key = "Subs", Resource = "grid.sub" };
            StyleColumn(subs);
            Add(subs);

            var adds = new IntColumn { Key = "Adds", Resource = "grid.add" };
            StyleColumn(adds);
            Add(adds);

            var count = new IntColumn { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            AddTotalColumn();
        }
    }
}
