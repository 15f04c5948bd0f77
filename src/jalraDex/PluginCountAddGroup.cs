/*
 * Shows a running tap count and total for one group, kept in step with count-add views through
 * messages. InitLogic zeroes the tallies and subscribes to "PluginCountAdd" messages from
 * PluginCountAddView. Each stat that StatForGroup accepts adds one tap and its value, or removes
 * them when the stat is marked as undo, and then the labels are refreshed. InitUI reads showCount,
 * so InitLogic must set it first or the count column stays hidden.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class PluginCountAddGroup : PluginGroup
    {
        private float count;
        private float total;

        private bool showCount;

        private DXLabel countHeader, totalHeader;
        private DXLabel countLbl, totalLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            // Unlike the view, the group total starts at 0 rather than at the metric's start
            // value.
            count = 0;
            total = 0;

            // The tap count is only shown when each tap adds other than 1, because with a step of 1
            // it equals the total.
            showCount = metric.Step != 1;

            MessagingCenter.Subscribe<PluginCountAddView, Stat>(this, "PluginCountAdd", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    float value = (float)stat.Value;

                    // An undo reverses one tap: three taps of 2.5 give count 3 and total 7.5, and
                    // one undo brings them back to 2 and 5.
                    count += stat.IsUndo ? -1 : 1;
                    total += stat.IsUndo ? -value : value;
                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            countHeader = new DXLabel { IsVisible = showCount, Text = DXString.Get("record.metric.count") };
            StyleHeader(countHeader);
            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            totalHeader = new DXLabel { Text = DXString.Get("record.metric.total") };
            StyleHeader(totalHeader);
            // Metrics that are not integer-valued get WideColumnWd for the total column.
            AddFixedColumn(metric.IsIntegerValue ? ColumnWd : WideColumnWd);
            Add(totalHeader, 2, 0);

            countLbl = new DXLabel { IsVisible = showCount };
            StyleValue(countLbl);
            Add(countLbl, 1, 1);

            totalLbl = new DXLabel();
            StyleValue(totalLbl);
            Add(totalLbl, 2, 1);

            UpdateValues();
        }

        private void UpdateValues()
        {
            if(showCount)
            {
                countLbl.Text = $"{count}";
            }
            totalLbl.Text = total.ToString(metric.NumberFormat);
        }
    }
}
