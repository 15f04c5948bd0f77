/*
 * Builds a report grid for stopwatch times with a single elapsed column. CalculateRow stores each
 * stat's value as the player row's elapsed time, replacing the earlier one, and adds it to running
 * totals. The totals row keeps only an average across all stats, and PopulateTotals shows that
 * average in the elapsed column.
 */
using static jalraDex.StatResources;
using static TorvoVik.Utils.DXUtils;

namespace jalraDex
{
    public class PluginTimeStopwatchGrid : PluginGrid
    {
        # region Private constants

        private enum ColumnName
        {
            Player,
            Elapsed
        }

        # endregion

        # region Protected methods

        protected override int GetColumnCount()
        {
            return 2;
        }

        protected override PluginData CreateRow()
        {
            return new PluginTimeStopwatchData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var elapsed = (float)stat.Value;
            var stopwatchData = data as PluginTimeStopwatchData;

            // The row's Count, Total and Average are updated, but Format only adds a column for
            // ElapsedStr.
            stopwatchData.Count += 1;
            stopwatchData.Elapsed = (long)stat.Value;
            stopwatchData.Total += elapsed;
            stopwatchData.Average = stopwatchData.Total / stopwatchData.Count;
            stopwatchData.ElapsedStr = FromDurationShort((int) stopwatchData.Elapsed, true, true);

            var totalData = totalRow as PluginTimeStopwatchData;

            totalData.Count += 1;
            totalData.Total += elapsed;
            // For example, values of 3000 and 5000 give a totals Average of 4000, which is
            // formatted by FromDurationShort.
            totalData.Average = totalData.Total / totalData.Count;
            totalData.AverageStr = FromDurationShort((int) totalData.Average, true, true);
        }

        protected override object PopulateTotals(int column)
        {
            var totalsData = totalRow as PluginTimeStopwatchData;
            
            switch ((ColumnName)column)
            {
                case ColumnName.Player:
                    return totalStr;
                case ColumnName.Elapsed:
                    // The totals elapsed cell shows the average, not a sum.
                    return totalsData.AverageStr;
            }

            return null;
        }

        protected override void Format()
        {
            base.Format();

            var elapsedColumn = new TextColumn { Key = "ElapsedStr", Resource = "grid.elapsed" };

            StyleColumn(elapsedColumn);
            Add(elapsedColumn);
        }

        # endregion
    }
}
