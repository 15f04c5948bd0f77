/*
 * Tracks one player's running point total for the add/subtract metric. Plus and minus buttons
 * change it by the metric's step, and an optional button resets it. RecordStat handles taps,
 * replayed stats and resets from the group alike: it updates count, total, min and max, creates a
 * stat when needed, pushes it onto the undo stack and sends it to PluginPointAddSubGroup.
 * HandleUndo restores the earlier figures from the stat and sends it back flagged as an undo.
 */
using TorvoVik.Utils;
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace jalraDex
{
    public class PluginPointAddSubView : PluginView
    {
        #region VARIABLES

        float count;
        float total;
        float min;
        float max;

        DXLabel countLbl;
        DXLabel maxLbl;

        DXLabel totalLbl;

        DXIconButton addBtn;
        DXIconButton subBtn;
        DXIconButton resetBtn;

        string addStr, subStr, resetStr, countStr, maxStr;
        #endregion

        #region LOGIC
        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = (float)metric.StartValue;
            // Min starts at float.MaxValue and max at the start total, the first one seen, so the
            // first recorded total sets min.
            min = float.MaxValue;
            max = total;

            MessagingCenter.Subscribe<PluginPointAddSubGroup, Stat>(this, "PluginPointAddSub", (sender, stat) =>
            {
                // A reset from the group for this view's group and metric is replayed here with
                // float.MinValue, the same value the view's own reset button passes.
                if (stat.Group.Equals(group) && StatForMetric(stat))
                    RecordStat(stat, float.MinValue);
            });
        }

        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            // Don't bother resetting if the count is zero.
            bool isReset = value is float mVal && mVal == float.MinValue;
            if (isReset && count == 0)
                return;

            // Update values: a reset from the group carries no player; a replayed reset of this view does.
            // A reset from the group is stored as this player's reset but not sent back to the group.
            bool fromGroup = stat != null && stat.IsReset && stat.Player == null;

            // The old figures go into Value1 and Value2, so an undo or the group can restore or
            // remove exactly what this reset cleared.
            float oldCount = count;
            float oldTotal = total;

            if (isReset)
            {
                count = 0;
                total = (float)metric.StartValue;
            }
            else
            {
                count += 1;
                // value is signed: positive for add and negative for subtract.
                total += (float)value;
            }

            // Taps and group resets get a new stat; a replayed stat from this view is reused as it
            // is.
            if (stat == null || fromGroup)
                stat = await CreateStat(new Stat
                    {
                        IsReset = isReset,
                        Action = isReset 
                            ? resetStr
                            : (value is float v && v > 0) 
                            ? addStr 
                            : subStr,
                        Value = value,
                        Count = count,
                        Total = total,
                        Min = min,
                        Max = max,
                        Value1 = oldCount,
                        Value2 = oldTotal
                    });

            // Min and max change only after the stat is created, so the stat keeps them as they
            // were before this change. Example: with start 10 and step 2, one add gives total 12
            // and stores Min float.MaxValue and Max 10. Undoing it returns total to 10 with that
            // min and max.
            min = total < min ? total : min;
            max = total > max ? total : max;
            RecordUndo.Instance.Push(stat);
            // Not echoing a group reset keeps the group from subtracting what it has already
            // cleared.
            if (!fromGroup)
                MessagingCenter.Send(this, "PluginPointAddSub", stat);

            UpdateValues();
        }

        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                // Undoing a reset restores count and total from Value1 and Value2, while min and
                // max restart instead of being restored.
                if (stat.IsReset)
                {
                    count = stat.Value1;
                    total = stat.Value2;

                    min = float.MaxValue;
                    max = 0;
                }
                else
                {
                    count -= 1;
                    total -= (float)stat.Value;

                    min = (float)stat.Min;
                    max = (float)stat.Max;
                }

                UpdateValues();

                stat.IsUndo = true;
                // The group reverses its own tally when it sees IsUndo.
                MessagingCenter.Send(this, "PluginPointAddSub", stat);
            }
        }
        #endregion

        protected override void InitUI()
        {
            base.InitUI();

            addStr = DXString.Get("record.metric.add");
            subStr = DXString.Get("record.metric.sub");
            resetStr = DXString.Get("record.metric.reset");
            countStr = DXString.Get("record.metric.count");
            maxStr = DXString.Get("record.metric.max");

            countLbl = new DXLabel();
            StyleHeader(countLbl);
            row1.AddAutoColumn();
            row1.Add(countLbl, 2, 0);
            maxLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0) };
            StyleHeader(maxLbl);
            row1.AddAutoColumn();
            row1.Add(maxLbl, 3, 0);

            row2.ColumnSpacing = 5;
            subBtn = new DXIconButton { Resource = "minus", Color = DXStyle.Negative, ButtonTapped = OnSubTapped };
            StyleIconButton(subBtn);
            // Minus, total and plus sit in three fixed 27-wide columns, 0 to 2.
            row2.AddFixedColumn(27);
            row2.Add(subBtn, 0, 0);
            totalLbl = new DXLabel { Margin = new Thickness(-4, -4, 0, 0) };
            StyleDigits(totalLbl);
            row2.AddFixedColumn(27);
            row2.Add(totalLbl, 1, 0);
            addBtn = new DXIconButton { Resource = "plus", Color = DXStyle.Positive, ButtonTapped = OnAddTapped };
            StyleIconButton(addBtn);
            row2.AddFixedColumn(27);
            row2.Add(addBtn, 2, 0);

            if (HasReset)
            {
                resetBtn = new DXIconButton 
                { 
                    Resource = "reset", 
                    IconColor = DXStyle.Action, 
                    Size = ButtonHt, 
                    Margin = 0,
                    Horizontal = LayoutOptions.End,
                    Vertical = LayoutOptions.End,
                    HasShadow = true,
                    ShowTap = true,
                    ButtonTapped = OnResetTapped
                };
                // A star column takes the leftover width, which lets the reset button sit at the
                // right end.
                row2.AddStarColumn();
                row2.Add(resetBtn, 3, 0);
            }

            UpdateValues();
        }

        private void UpdateValues()
        {
            countLbl.Text = $"{countStr} {count}";
            maxLbl.Text = $"{maxStr} {max}";

            totalLbl.Text = $"{total}";

            // resetBtn exists only when HasReset is set, and it shows only while there are taps to
            // clear.
            if (HasReset)
                resetBtn.IsVisible = count > 0;
        }
        private void OnAddTapped() => RecordStat(null, metric.Step);
        /// <summary>
        /// Subtract passes the negated step, so RecordStat can add it either way.
        /// </summary>
        private void OnSubTapped() => RecordStat(null, -metric.Step);
        /// <summary>
        /// float.MinValue marks a reset for RecordStat.
        /// </summary>
        private void OnResetTapped() => RecordStat(null, float.MinValue);
    }
}
