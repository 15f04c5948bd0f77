/*
 * Fills the length grid. Each stat updates its row's count, min, max, total and average, and the
 * same value is folded into the shared totalRow. Every number is also kept as text from
 * DXUnits.FromInches. Format picks the column set from metric.Units: short units bind the raw
 * floats and long units bind the text fields. PopulateTotals makes the same choice for the totals
 * row.
 */
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.Utils;


namespace jalraDex
{
    public class PluginMeasureLengthGrid : PluginGrid
    {
        private enum ColumnName
        {
            Player,
            Count,
            Min,
            Max,
            Average
        }

        protected override int GetColumnCount()
        {
            return 5;
        }

        protected override PluginData CreateRow()
        {
            return new PluginMeasureLengthData();
        }

        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var myData = data as PluginMeasureLengthData;

            var value = (float)stat.Value;

            myData.Count += 1;
            // The first value replaces the starting Min and Max. Example: 40 then 38 gives Min 38
            // and Max 40.
            myData.Min = myData.Count == 1 || value < myData.Min ? value : myData.Min;
            myData.Max = myData.Count == 1 || value > myData.Max ? value : myData.Max;
            myData.Total += value;
            // Count is at least 1 here, so the division is defined. For example, 40 and 38 give an
            // Average of 39.
            myData.Average = myData.Total / myData.Count;

            // The text forms are refreshed on every stat, so the long-units columns stay in step
            // with the floats.
            myData.MinStr = DXUnits.FromInches(myData.Min);
            myData.MaxStr = DXUnits.FromInches(myData.Max);
            myData.TotalStr = DXUnits.FromInches(myData.Total);
            myData.AverageStr = DXUnits.FromInches(myData.Average);

            var myTotal = totalRow as PluginMeasureLengthData;

            myTotal.Count += 1;
            // totalRow takes its min and max from the row's min and max, which already include
            // this value. For example, one row at 40 and another at 38 give a total Min of 38 and
            // Max of 40.
            myTotal.Min = myTotal.Count == 1 || myData.Min < myTotal.Min ? myData.Min : myTotal.Min;
            myTotal.Max = myTotal.Count == 1 || myData.Max > myTotal.Max ? myData.Max : myTotal.Max;
            myTotal.Total += value;
            // The total average is over every stat, not over rows. Values of 40 and 40 in one row
            // and 37 in another give (40+40+37)/3 = 39.
            myTotal.Average = myTotal.Total / myTotal.Count;

            myTotal.MinStr = DXUnits.FromInches(myTotal.Min);
            myTotal.MaxStr = DXUnits.FromInches(myTotal.Max);
            myTotal.TotalStr = DXUnits.FromInches(myTotal.Total);
            myTotal.AverageStr = DXUnits.FromInches(myTotal.Average);
        }

        protected override object PopulateTotals(int column)
        {
            var total = totalRow as PluginMeasureLengthData;

            // isShort matches the choice made in Format, so each total cell fits the type of its
            // column.
            var isShort = metric.Units == Metric.UnitsShort;

            switch ((ColumnName)column )
			{
                // Column indexes map onto ColumnName in order: 0 total label, 1 count, 2 min, 3
                // max, 4 average. Any other index returns null.
                case ColumnName.Player: return totalStr;
                case ColumnName.Count: return total.Count;
                // The cast to object gives both branches of the conditional one type, since Min is
                // a float and MinStr is a string.
                case ColumnName.Min: return isShort ? (object)total.Min : total.MinStr;
                case ColumnName.Max: return isShort ? (object)total.Max : total.MaxStr;
                // The short-units average is returned as text formatted with
                // Shell.Settings.FloatFormat, not as a float.
                case ColumnName.Average: return isShort ? total.Average.ToString(Shell.Settings.FloatFormat) : total.AverageStr;
			}

            return null;
        }

        protected override void Format()
        {
            base.Format();

            // Count (Shared by all units)
            IntColumn countColumn = new IntColumn { Key = "Count", Resource = "grid.count" };
            StyleColumn(countColumn);
            Add(countColumn);

			// Units other than UnitsShort and UnitsLong match no case, so only the count column is
			// added.
			switch (metric.Units)
			{
                case Metric.UnitsShort:
                    FormatShort();
                    break;
                case Metric.UnitsLong:
                    FormatLong();
                    break;
            }
        }

        /// <summary>
        /// Short units bind the float properties Min, Max and Average.
        /// </summary>
        private void FormatShort()
		{
            // Short Min
            FloatColumn shortMinColumn = new FloatColumn { Key = "Min", Resource = "grid.min" };
            StyleColumn(shortMinColumn);
            Add(shortMinColumn);

            // Short Max
            FloatColumn shortMaxColumn = new FloatColumn { Key = "Max", Resource = "grid.max" };
            StyleColumn(shortMaxColumn);
            Add(shortMaxColumn);

            // Short Avg
            FloatColumn shortAvgColumn = new FloatColumn { Key = "Average", Resource = "grid.average" };
            StyleColumn(shortAvgColumn);
            Add(shortAvgColumn);
        }
        
        /// <summary>
        /// Long units bind the string properties that CalculateRow fills through
        /// DXUnits.FromInches.
        /// </summary>
        private void FormatLong()
		{
            // Min Str
            TextColumn minColumn = new TextColumn { Key = "MinStr", Resource = "grid.min" };
            StyleColumn(minColumn);
            Add(minColumn);

            // Max Str
            TextColumn maxColumn = new TextColumn { Key = "MaxStr", Resource = "grid.max" };
            StyleColumn(maxColumn);
            Add(maxColumn);

            // Avg Str
            TextColumn avgColumn = new TextColumn { Key = "AverageStr", Resource = "grid.average" };
            StyleColumn(avgColumn);
            Add(avgColumn);
        }
    }
}
