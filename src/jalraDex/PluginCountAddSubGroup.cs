/*
 * Shows a running entry count and signed total for one group from "PluginCountAddSub" messages
 * sent by PluginCountAddSubView. Each message that StatForGroup accepts adds one entry and its
 * value, or removes them when the stat is marked as undo, and then both labels are refreshed.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class PluginCountAddSubGroup : PluginGroup
    {
        private float count;
        private float total;

        private DXLabel countHeader, totalHeader;
        private DXLabel countLbl, totalLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;

            MessagingCenter.Subscribe<PluginCountAddSubView, Stat>(this, "PluginCountAddSub", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var undo = stat.IsUndo;
                    float value = (float)stat.Value;

                    count += undo ? -1 : 1;
                    // A negative value lowers the total: entries of 3 and -1 give count 2 and
                    // total 2, and undoing the -1 gives count 1 and total 3.
                    total += undo ? -value : value;
                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            countHeader = new DXLabel { Text = DXString.Get("record.metric.count") };
            StyleHeader(countHeader);
            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            totalHeader = new DXLabel { Text = DXString.Get("record.metric.total") };
            StyleHeader(totalHeader);
            AddFixedColumn(ColumnWd);
            Add(totalHeader, 2, 0);

            countLbl = new DXLabel();
            StyleValue(countLbl);
            Add(countLbl, 1, 1);

            totalLbl = new DXLabel();
            StyleValue(totalLbl);
            Add(totalLbl, 2, 1);

            UpdateValues();
        }

        private void UpdateValues()
        {
            countLbl.Text = $"{count}";
            // The total uses default float formatting, not the metric's NumberFormat.
            totalLbl.Text = $"{total}";
        }
    }
}
