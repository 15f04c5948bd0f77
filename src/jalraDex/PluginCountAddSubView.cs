/*
 * Records an add/subtract counter during a session. The plus and minus buttons record a stat worth
 * +Step or -Step. Each record moves the running total and count, tracks the lowest and highest
 * totals, pushes the stat onto the shared undo stack and broadcasts it. Every created stat stores
 * min and max as they were before that record, so undo can restore them exactly. The labels show
 * count, max and total and are refreshed after every change.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginCountAddSubView : PluginView
    {
        /// <summary>
        /// count is the number of records; total is the start value plus every recorded value.
        /// </summary>
        private float count;
        private float total;
        private float min;
        private float max;

        private DXLabel countLbl;
        private DXLabel maxLbl;
        private DXLabel totalLbl;
        private DXIconButton addBtn;
        private DXIconButton subBtn;

        private string addStr;
        private string subStr;
        private string countStr;
        private string maxStr;

        protected override void InitLogic()
        {
            base.InitLogic();
           
            count = 0;
            // The metric must have a start value, since .Value is read directly.
            total = metric.StartValue.Value;
            // Min starts at float.MaxValue so the first recorded total always replaces it; max
            // starts at the start total, the first one seen.
            min = float.MaxValue;
            max = total;
        }

        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            // A stat passed in is counted but not created again. Only button taps, which pass
            // null, create a new stat.
            count++;
            total += value.Value;

            if (stat == null)
            {
                // Min and Max are captured before the lines below update them. With start 0 and
                // step 1, the first tap makes total 1 and stores Min float.MaxValue and Max 0.
                // After that, min and max both become 1.
                stat = await CreateStat(new Stat()
                {
                    Action = value > 0 ? addStr : subStr,
                    Value = value,
                    Count = count,
                    Total = total,
                    Min = min,
                    Max = max
                });
            }

            min = total < min ? total : min;
            max = total > max ? total : max;
            RecordUndo.Instance.Push(stat);

            MessagingCenter.Send(this, "PluginCountAddSub", stat);

            UpdateValues();
        }     
        
        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                count--;
                total -= stat.Value.Value;
                // Restores the extremes saved with the stat. Undoing the first tap in the example
                // gives count 0, total 0, min float.MaxValue and max 0.
                min = stat.Min.Value;
                max = stat.Max.Value;

                UpdateValues();

                // Marking the stat as undone lets listeners of the same message tell it apart from
                // a new record.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginCountAddSub", stat);
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            addStr = DXString.Get("record.metric.add");
            subStr = DXString.Get("record.metric.sub");
            countStr = DXString.Get("record.metric.count");
            maxStr = DXString.Get("record.metric.max");

            countLbl = new DXLabel();
            StyleHeader(countLbl);
            // Row 1 gets two auto-sized columns, holding the count and max labels at columns 2 and
            // 3.
            row1.AddAutoColumn();
            row1.Add(countLbl, 2, 0);

            maxLbl = new DXLabel()
            {
                Margin = new Xamarin.Forms.Thickness(0, 0, 3, 0)
            };
            StyleHeader(maxLbl);
            row1.AddAutoColumn();
            row1.Add(maxLbl, 3, 0);

            row2.ColumnSpacing = 5;

            subBtn = new DXIconButton()
            {
                Resource = "minus",
                Color = DXStyle.Negative,
                ButtonTapped = OnSubTapped
            };
            StyleIconButton(subBtn);
            // Row 2 has three fixed 27-unit columns, holding minus, total and plus from left to
            // right.
            row2.AddFixedColumn(27);
            row2.Add(subBtn, 0, 0);

            totalLbl = new DXLabel()
            {
                Margin = new Xamarin.Forms.Thickness(-4, -4, 0, 0)
            };
            StyleDigits(totalLbl);
            row2.AddFixedColumn(27);
            row2.Add(totalLbl, 1, 0);

            addBtn = new DXIconButton()
            {
                Resource = "plus",
                Color = DXStyle.Positive,
                ButtonTapped = OnAddTapped
            };
            StyleIconButton(addBtn);
            row2.AddFixedColumn(27);
            row2.Add(addBtn, 2, 0);

            UpdateValues();
        }

        private void OnAddTapped()
        {
            RecordStat(null, metric.Step);
        }

        private void OnSubTapped()
        {
            RecordStat(null, -metric.Step);
        }

        private void UpdateValues()
        {
            countLbl.Text = countStr + " " + count;
            maxLbl.Text = maxStr + " " + max;
            // The total is shown as the float's default string, so 1.5 appears as "1.5".
            totalLbl.Text = total + "";
        }
    }
}
