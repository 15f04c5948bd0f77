/*
 * Builds the per-player grid for the percent-error metric. CalculateRow is called with each stat
 * and its player's PluginPercentErrorData row. It tallies that row and the shared totalRow in the
 * same way. PopulateTotals reads totalRow back for the footer cells, and Format adds the columns
 * that show the row properties.
 */
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginPercentErrorGrid : PluginGrid
    {
        enum ColumnName
        {
            Player,
            Attempts,
            Errors,
            Count,
            Percent
        }

        enum ValueIndex
        {
            Attempt,
            Error
        }
        /// <summary>
        /// Five columns, one for each ColumnName member.
        /// </summary>
        protected override int GetColumnCount() => 5;
        protected override PluginData CreateRow() => new PluginPercentErrorData();

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            PluginPercentErrorData row = data as PluginPercentErrorData;
            float value = (float)stat.Value;
            // Stat values 0 and 1 select Attempt and Error; any other value still raises Count but
            // neither tally.
            ValueIndex valueIndex = (ValueIndex)value;
            row.Count++;
            switch (valueIndex)
            {
                case ValueIndex.Attempt:
                    row.Attempts++;
                    break;
                case ValueIndex.Error:
                    row.Errors++;
                    break;
            }
            // Percent is errors over all stats, not over attempts: 3 attempts and 1 error give
            // Count 4 and Percent 0.25.
            row.Percent = row.Errors / row.Count;

            PluginPercentErrorData totals = totalRow as PluginPercentErrorData;
            totals.Count++;
            switch (valueIndex)
            {
                case ValueIndex.Attempt:
                    totals.Attempts++;
                    break;
                case ValueIndex.Error:
                    totals.Errors++;
                    break;
            }
            totals.Percent = totals.Errors / totals.Count;
        }

        protected override object PopulateTotals(int column)
        {
            PluginPercentErrorData rowTotals = totalRow as PluginPercentErrorData;

            // The column index is read as a ColumnName; a column outside the enum gets null.
            switch ((ColumnName)column)
            {
                case ColumnName.Player:
                    return totalStr;
                case ColumnName.Attempts:
                    return rowTotals.Attempts;
                case ColumnName.Errors:
                    return rowTotals.Errors;
                case ColumnName.Count:
                    return rowTotals.Count;
                case ColumnName.Percent:
                    // P1 formats the fraction as a percentage with one decimal, so 0.25 becomes
                    // 25.0 with a percent sign.
                    return rowTotals.Percent.ToString("P1");
            }

            return null;
        }
        protected override void Format()
        {
            base.Format();

            // Each Key matches a property of PluginPercentErrorData, and these columns follow the
            // ColumnName order after whatever base.Format adds.
            IntColumn attempt = new IntColumn() { Key = "Attempts", Resource = "grid.attempt" };
            StyleColumn(attempt);
            Add(attempt);

            IntColumn errors = new IntColumn() { Key = "Errors", Resource = "grid.error" };
            StyleColumn(errors);
            Add(errors);

            IntColumn count = new IntColumn() { Key = "Count", Resource = "grid.count" };
            StyleColumn(count);
            Add(count);

            PercentColumn percent = new PercentColumn() { Key = "Percent", Resource = "grid.pct.error" };
            StyleColumn(percent);
            Add(percent);
        }
    }
}
