/*
 * Records count-add taps for one metric and shows the running total beside a plus button. Each tap
 * calls RecordStat with the metric's step. RecordStat updates the local count and total, creates
 * and stores a stat when none was passed in, pushes the stat onto RecordUndo and broadcasts it as
 * "PluginCountAdd" so that group displays follow. HandleUndo reverses a stat that StatForView
 * accepts and sends it again, flagged as undo.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.Utils;
using TorvoVik.UI;

namespace jalraDex
{
    public class PluginCountAddView : PluginView
    {
        private float count;
        private float total;

        private bool showCount;

        private DXLabel countLbl, totalLbl;
        private DXIconButton addBtn;

        private string addStr, countStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            // The total starts from the configured start value: with a start of 10 and a step of
            // 0.5, the display shows 10.5 after one tap.
            total = (float)metric.StartValue;

            showCount = metric.Step != 1;
        }

        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            count++;
            total += (float)value;

            if (stat == null)
            {
                // The new stat carries the count and total as they stand after this tap, for
                // example Count 1 and Total 10.5.
                var newStat = new Stat { Action = addStr, Value = value, Count = count, Total = total };
                stat = await CreateStat(newStat);
            }
            
            RecordUndo.Instance.Push(stat);

            MessagingCenter.Send(this, "PluginCountAdd", stat);

            UpdateValues();
        }

        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;
                UpdateValues();

                // IsUndo is set before the stat is sent, because group subscribers read it to
                // subtract instead of add.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginCountAdd", stat);
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            // addStr must be loaded before any tap, because RecordStat stamps it on each new stat.
            addStr = DXString.Get("record.metric.add");
            countStr = DXString.Get("record.metric.count");

            countLbl = new DXLabel { IsVisible = showCount };
            StyleHeader(countLbl);
            row1.AddAutoColumn();
            row1.Add(countLbl, 2, 0);

            row2.ColumnSpacing = 10;

            totalLbl = new DXLabel { Margin = new Thickness(0, -4, 0, 0) };
            StyleDigits(totalLbl);
            row2.AddAutoColumn();
            row2.Add(totalLbl, 0, 0);

            addBtn = new DXIconButton { Resource = "plus", Color = DXStyle.Positive, ButtonTapped = OnAddTapped };
            StyleIconButton(addBtn);
            row2.AddFixedColumn(27);
            row2.Add(addBtn, 1, 0);

            UpdateValues();
        }

        private void OnAddTapped()
        {
            RecordStat(null, metric.Step);
        }

        private void UpdateValues()
        {
            if(showCount)
            {
                countLbl.Text = $"{countStr} {count}";
            }
            totalLbl.Text = total.ToString(metric.NumberFormat);
        }
    }
}
