/*
 * Shows a group's count and average length, updated from stats that length views broadcast as
 * "PluginMeasureLength". The subscription keeps only stats that StatForGroup accepts. It adds or
 * removes one count and the stat's value depending on IsUndo. UpdateValues then recomputes the
 * average from count and total and refreshes both labels.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;

namespace jalraDex
{
    public class PluginMeasureLengthGroup : PluginGroup
    {
        private float count;
        private float total;
        private float average;
        
        private DXLabel countHeader;
        private DXLabel averageHeader;
        private DXLabel countLbl;
        private DXLabel averageLbl;

        protected override void InitLogic()
		{
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;

            MessagingCenter.Subscribe<PluginMeasureLengthView, Stat>(this, "PluginMeasureLength", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var undo = stat.IsUndo;
                    var value = (float)stat.Value;
                    // When IsUndo is set, the same value is removed. A 30 entry followed by its
                    // undo returns count and total to 0.
                    count += undo ? -1 : 1;
                    total += undo ? -value : value;
                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
		{
            base.InitUI();

            // Count
            countHeader = new DXLabel { Text = DXString.Get("record.metric.count") };
            StyleHeader(countHeader);

            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            // Average
            averageHeader = new DXLabel { Text = DXString.Get("record.metric.avg") };
            StyleHeader(averageHeader);

            AddAutoColumn();
            Add(averageHeader, 2, 0);

            countLbl = new DXLabel();
            StyleValue(countLbl);
            Add(countLbl, 1, 1);
            
            averageLbl = new DXLabel();
            StyleValue(averageLbl);
            Add(averageLbl, 2, 1);

            UpdateValues();
        }

        private void UpdateValues()
		{
            // The average is derived from count and total on every update rather than kept
            // running, so undo needs no special case. With no values it is 0; for example, 30 and
            // 36 give 33.
            average = count > 0 ? total / count : 0;
            
            // Short units show the float through FloatColumn.ToString. Other units show text from
            // DXUnits.FromInches.
            var averageStr = metric.IsShortUnits ? FloatColumn.ToString(average) : DXUnits.FromInches(average);

            countLbl.Text = count.ToString();
            // emptyStr replaces the average until a value exists.
            averageLbl.Text = count > 0 ? averageStr : emptyStr;
        }
    }
}
