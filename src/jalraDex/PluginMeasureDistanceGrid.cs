/*
 * Fills the distance grid. CreateRow supplies a PluginMeasureDistanceData for each row, and
 * CalculateRow adds each stat's value to that row and to the shared totalRow. PopulateTotals reads
 * totalRow by column index. Format adds a Count column and a Total column after the base columns;
 * the Total header is the upper-cased text for the metric's distance units key.
 */
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.Utils;


namespace jalraDex
{
    public class PluginMeasureDistanceGrid : PluginGrid
    {
        private enum ColumnName
        {
            Player,
            Count,
            Total
        }

        protected override int GetColumnCount()
        {
            return 3;
        }

        protected override PluginData CreateRow()
        {
            return new PluginMeasureDistanceData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var myData = data as PluginMeasureDistanceData;

            var value = (float)stat.Value;

            myData.Count += 1;
            myData.Total += value;

            // The same value also goes into totalRow, so totalRow's Total equals the sum of the
            // row totals; for example, rows at 12.5 and 7.5 give 20.
            var myTotal = totalRow as PluginMeasureDistanceData;

            myTotal.Count += 1;
            myTotal.Total += value;
        }

        protected override object PopulateTotals(int column)
        {
            var total = totalRow as PluginMeasureDistanceData;

            // Column indexes map onto ColumnName in order: 0 is the total label, 1 the count and 2
            // the total. Any other index returns null.
            switch ((ColumnName)column )
			{
                case ColumnName.Player: return totalStr;
                case ColumnName.Count: return total.Count;
                case ColumnName.Total: return total.Total;
			}

            return null;
        }

        protected override void Format()
        {
            base.Format();

            // Count
            IntColumn countColumn = new IntColumn { Key = "Count", Resource = "grid.count" };
            StyleColumn(countColumn);
            Add(countColumn);

            var metricKey = metric.GetUnitsKey("distance");
            var displayKey = DXString.GetUpper(metricKey);

            // Total
            FloatColumn totalColumn = new FloatColumn { Key = "Total", Text = displayKey };
            StyleColumn(totalColumn);
            Add(totalColumn);
        }
    }
}
