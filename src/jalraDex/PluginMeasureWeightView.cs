/*
 * Records weight values typed on a keypad and shows the view's count and average. Tapping the
 * button opens the keypad, primed with the value shown. Completing it calls RecordStat, which
 * creates a stat when none is passed in, updates count and total, pushes the stat for undo and
 * broadcasts it to groups. HandleUndo reverses one stat, restores the previous value and
 * broadcasts the stat again, flagged as undone.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI;

namespace jalraDex
{
    public class PluginMeasureWeightView : PluginView
    {
        private float count;
        private float total;
        private float average;

        private DXLabel countLbl;
        private DXLabel avgLbl;
        private DXLabel valueLbl;
        private DXLabel unitsLbl;
        private DXIconButton keypadBtn;
        private DXKeypad keypad;

        private string countStr;
        private string avgStr;
        private string unitsStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;
        }

        /// <summary>
        /// Because this method is async void, OnKeypadDone goes on once CreateStat is awaited and
        /// can set its labels before count and total change.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            var action = value.ToString();

            if (stat == null)
            {
                // The stat captures count, total and average before this entry. For example, after
                // 150 and 160, the third stat stores Count 2, Total 310 and Average 155.
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = count, Total = total, Average = average });
            }

            count++;
            total += (float)value;

            // The stat is pushed whether it was created here or passed in, so each recorded stat
            // can reach HandleUndo.
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            // Groups subscribed to this message add the stat to their own totals.
            MessagingCenter.Send(this, "PluginMeasureWeight", stat);
        }

        protected override void HandleUndo(Stat stat)
        {
            // Only stats that StatForView accepts are reversed.
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;

                var hasCounts = count > 0;

                // The label shows the last value left: the value of this view's stat before the
                // undone one.
                valueLbl.Text = hasCounts ? activity.Stats.FindLast(s => s != stat && StatForView(s)).Value.ToString() : emptyStr;
                unitsLbl.IsVisible = hasCounts;
                keypad.Reset();

                UpdateValues();

                // IsUndo is set before sending because the group handler reads it to subtract
                // rather than add.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginMeasureWeight", stat);
            }
        }

        protected override void InitUI()
		{
            base.InitUI();

            countStr = DXString.Get("record.metric.count");
            avgStr = DXString.Get("record.metric.avg");
            unitsStr = DXString.Get("units.weight.us");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

			countLbl = new DXLabel { };
            StyleHeader(countLbl);
            row1.Add(countLbl, 2, 0);

            avgLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0)};
            StyleHeader(avgLbl);
            row1.Add(avgLbl, 3, 0);

            row2.ColumnSpacing = 5;

			valueLbl = new DXLabel { Text = emptyStr, Margin = new Thickness(0, -4, 0, 0) };
            StyleDigits(valueLbl);
            row2.AddAutoColumn();
            row2.Add(valueLbl, 0, 0);

            // The units label stays hidden until the first value is recorded. Undo hides it again
            // once no values remain.
            unitsLbl = new DXLabel { IsVisible = false, Text = unitsStr, Margin = new Thickness(-2, 7, 0, 0) };
            StyleDigits(unitsLbl);
            unitsLbl.FontSize = 12f;
            unitsLbl.Horizontal = LayoutOptions.Start;
            row2.AddAutoColumn();
            row2.Add(unitsLbl, 1, 0);

            keypadBtn = new DXIconButton
            {
                Resource = "analyze",
                Size = ButtonHt,
                HasShadow = true,
                IconColor = DXStyle.Action,
                Margin = DXUtils.Top(2),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.End,
                ButtonTapped = OnKeypadTapped
            };
            // The star column takes the remaining width, which places the button after the value
            // and units labels.
            row2.AddStarColumn();
            row2.Add(keypadBtn, 2, 0);

            // This shows a count of 0 and the average as emptyStr before any entry.
            UpdateValues();

            // The keypad accepts 0 to 999.99 with two decimals. Completed sends a finished entry
            // to OnKeypadDone.
            keypad = new DXKeypad(true)
            {
                MinValue = 0,
                MaxValue = 999.99F,
                MaxDecimals = 2,
                Completed = OnKeypadDone
            };
        }

        private void UpdateValues()
		{
            // For example, 150.5 and 160 give an average of 155.25. With no values the average is
            // 0.
            average = count > 0 ? total / count : 0;

            var averageStr = count > 0 ? FloatColumn.ToString(average) : emptyStr;

            // The count text joins the localized word and the number with a space.
            countLbl.Text = string.Format("{0} {1}", countStr, count);
            avgLbl.Text = avgStr + " " + averageStr;
        }

        private void OnKeypadTapped()
		{
            // Priming the keypad with the label text opens it on the last value, or on emptyStr
            // before any entry.
            keypad.NumberText = valueLbl.Text;
            keypad.Show(keypadBtn);
        }

        private void OnKeypadDone()
		{
            // The number goes to RecordStat, and the label takes the keypad's own text so it
            // matches what was typed.
            RecordStat(null, keypad.Number);
            valueLbl.Text = keypad.NumberText;
            unitsLbl.IsVisible = true;
        }
    }
}
