/*
 * Shows a group's count and average weight, updated from stats that weight views broadcast as
 * "PluginMeasureWeight". Stats that StatForGroup accepts add one count and their value, or remove
 * both when IsUndo is set. UpdateValues then recomputes the average and refreshes the two labels.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;

namespace jalraDex
{
    public class PluginMeasureWeightGroup : PluginGroup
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

            MessagingCenter.Subscribe<PluginMeasureWeightView, Stat>(this, "PluginMeasureWeight", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var undo = stat.IsUndo;
                    var value = (float)stat.Value;
                    // An undone stat carries IsUndo, so the same handler reverses it. A 150 entry
                    // followed by its undo leaves count and total at 0.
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
            // The average is derived from count and total on each update, so undo needs no extra
            // handling. For example, 150 and 160 give 155.
            average = count > 0 ? total / count : 0;
            countLbl.Text = count.ToString();
            // emptyStr is shown in place of the average until a value exists.
            averageLbl.Text = count > 0 ? FloatColumn.ToString(average) : emptyStr;
        }
    }
}
