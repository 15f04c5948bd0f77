/*
 * Keeps a group-wide count and point total for the add/subtract metric across its players' views.
 * Stats from each PluginPointAddSubView reach UpdateGroup through the message subscription and
 * change the totals. The optional reset button zeroes the totals and sends out a reset stat, which
 * the views handle as their own reset.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginPointAddSubGroup : PluginGroup
    {
        float count;
        float total;

        DXLabel countHeader;
        DXLabel totalHeader;

        DXLabel countLbl;
        DXLabel totalLbl;

        DXIconButton resetBtn;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;

            MessagingCenter.Subscribe<PluginPointAddSubView, Stat>(this, "PluginPointAddSub", (sender, stat) =>
            {
                // Only stats for this group are counted.
                if (StatForGroup(stat))
                    UpdateGroup(stat);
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

            // The reset button, and so its column, exists only when the metric has reset enabled.
            if (HasReset)
            {
                double resetBtnSize = 26;
                resetBtn = new DXIconButton
                {
                    Resource = "reset",
                    IconColor = DXStyle.Light4,
                    Size = resetBtnSize,
                    Margin = new Thickness(0, 10, 0, 0),
                    Horizontal = LayoutOptions.End,
                    Vertical = LayoutOptions.Center,
                    ButtonTapped = OnResetTapped
                };
                AddFixedColumn(resetBtnSize);
                Add(resetBtn, 3, 0, 1, 2);
            }

            UpdateValues();
        }

        private void UpdateGroup(Stat stat)
        {
            bool undo = stat.IsUndo;

            // A view reset carries that view's count and total from before the reset in Value1 and
            // Value2. The group removes them, or adds them back when the reset is undone.
            if (stat.IsReset)
            {
                float statCount = stat.Value1;
                // The view's total counts from StartValue, which the group never added.
                float statTotal = stat.Value2 - (float)metric.StartValue;
                // With StartValue 10 and a view that reached 13 in 3 taps, statCount is 3 and
                // statTotal is 3, so both group figures drop by 3.
                count += undo ? statCount : -statCount;
                total += undo ? statTotal : -statTotal;
            }
            else
            {
                float value = (float)stat.Value;

                count += undo ? -1 : 1;
                total += undo ? -value : value; // Minus because value already includes the operator.
            }

            UpdateValues();
        }
        private void UpdateValues()
        {
            countLbl.Text = $"{count}";
            totalLbl.Text = $"{total}";

            // resetBtn exists only when HasReset is set; it shows only while there is something to
            // clear.
            if (HasReset)
                resetBtn.IsVisible = count > 0;
        }

        /// <summary>
        /// Clears the group totals, then sends a reset stat so this group's views for this metric clear as well.
        /// </summary>
        private void OnResetTapped()
        {
            // Reset values:
            count = 0;
            total = 0;

            // Update UI:
            UpdateValues();

            // Log action:
            var statReset = new Stat
            {
                Group = group,
                Metric = metric,
                MetricId = metric.UniqueId,
                IsReset = true
            };
            // The stat has no player, which is how the views tell a group reset apart from their
            // own.
            MessagingCenter.Send(this, "PluginPointAddSub", statReset);
        }
    }
}
