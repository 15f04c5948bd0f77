/*
 * Tallies count-add stats into per-player rows and a totals row for a grid. CalculateRow adds one
 * to Count and the stat's value to Total on both the player's row and totalRow. PopulateTotals
 * reads totalRow back by column, and Format adds the Count column and then the total column.
 */
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginCountAddGrid : PluginGrid
    {
        /// <summary>
        /// Member order gives the column indexes, so it must agree with GetColumnCount and with the
        /// order of columns Format adds.
        /// </summary>
        private enum ColumnName { Player, Count, Total };

        protected override int GetColumnCount()
        {
            return 3;
        }

        protected override PluginData CreateRow()
        {
            return new PluginCountAddData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var row = data as PluginCountAddData;
            float addValue = (float)stat.Value;

            // Two stats of 2.5 for one player give Count 2 and Total 5.
            row.Count++;
            row.Total += addValue;

            var total = totalRow as PluginCountAddData;
            total.Count++;
            total.Total += addValue;
        }

        protected override object PopulateTotals(int column)
        {
            var totals = totalRow as PluginCountAddData;

            switch ((ColumnName)column)
            {
                case ColumnName.Player: return totalStr;
                case ColumnName.Count: return totals.Count;
                case ColumnName.Total: return totals.Total;
            }

            return null;
        }

        protected override void Format()
        {
            base.Format();

            var count = new IntColumn { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            AddTotalColumn();
        }
    }
}
