/*
 * Shows a group's running count and distance total, fed by stats that distance views broadcast as
 * "PluginMeasureDistance". InitLogic zeroes both values and subscribes. Each stat that
 * StatForGroup accepts adds one to the count and its value to the total, or subtracts them when
 * IsUndo is set, and then refreshes the labels. InitUI builds two header columns and the two value
 * labels that UpdateValues fills.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;

namespace jalraDex
{
    public class PluginMeasureDistanceGroup : PluginGroup
    {
        private float count;
        private float total;
        
        private DXLabel countHeader;
        private DXLabel totalHeader;
        private DXLabel countLbl;
        private DXLabel totalLbl;

        protected override void InitLogic()
		{
            base.InitLogic();

            count = 0;
            total = 0;

            MessagingCenter.Subscribe<PluginMeasureDistanceView, Stat>(this, "PluginMeasureDistance", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var value = (float)stat.Value;
                    // The view sets IsUndo before sending an undone stat, so one message serves
                    // both directions. A 5.5 entry followed by its undo leaves count and total
                    // back at 0.
                    count += stat.IsUndo ? -1 : 1;
                    total += stat.IsUndo ? -value : value;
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

            // Total
            var unitsKey = metric.GetUnitsKey("distance");
            totalHeader = new DXLabel { Text = DXString.GetUpper(unitsKey) };
            StyleHeader(totalHeader);

            AddFixedColumn(WideColumnWd);
            Add(totalHeader, 2, 0);

            countLbl = new DXLabel { };
            StyleValue(countLbl);
            Add(countLbl, 1, 1);
            
            totalLbl = new DXLabel { };
            StyleValue(totalLbl);
            Add(totalLbl, 2, 1);

            // UpdateValues needs the labels created above, so it runs last. At start it shows 0
            // and 0.0.
            UpdateValues();
        }

        private void UpdateValues()
		{
            countLbl.Text = count.ToString();
            // F1 keeps one decimal; for example, a total of 12.34 shows as 12.3.
            totalLbl.Text = string.Format("{0:F1}", total);
        }
    }
}
