/*
 * Records distance values typed on a keypad and shows the view's running count and total. Tapping
 * the button opens the keypad, primed with the value shown. Completing the keypad calls
 * RecordStat, which creates a stat when none is passed in, updates count and total, pushes the
 * stat for undo and broadcasts it to groups. HandleUndo reverses one stat, shows the previous
 * value and broadcasts the stat again, flagged as undone.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI;

namespace jalraDex
{
    public class PluginMeasureDistanceView : PluginView
    {
        private float count;
        private float total;

        private DXLabel countLbl;
        private DXLabel valueLbl;
        private DXLabel unitsLbl;
        private DXLabel totalLbl;
        private DXIconButton keypadBtn;
        private DXKeypad keypad;

        private string countStr;
        private string unitsStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
        }

        /// <summary>
        /// Because this method is async void, a caller such as OnKeypadDone goes on as soon as
        /// CreateStat is awaited. It can set its labels before count and total change.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            var action = value.ToString();

            if (stat == null)
			{
                // The new stat records count and total as they stood before this value. For
                // example, after two entries totalling 30, a third entry is stored with Count 2
                // and Total 30.
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = count, Total = total });
            }

            count++;
            total += (float)value;

            // The stat is pushed whether it was created here or passed in, so each recorded stat
            // can later reach HandleUndo.
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            // Groups subscribed to this message add the stat to their own count and total.
            MessagingCenter.Send(this, "PluginMeasureDistance", stat);
        }

        protected override void HandleUndo(Stat stat)
        {
            // Only stats that StatForView accepts are reversed; any other stat is ignored.
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;

                // The stat being undone is excluded by reference from the search below, so the
                // label falls back to the entry before it.
                var hasCounts = count > 0;

                // After an undo the value label shows the last value left.
                valueLbl.Text = hasCounts ? activity.Stats.FindLast(s => s != stat && StatForView(s)).Value.ToString() : emptyStr;
                unitsLbl.IsVisible = hasCounts;
                keypad.Reset();

                UpdateValues();

                // IsUndo must be set before sending, because the group handler reads it to choose
                // between subtracting and adding.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginMeasureDistance", stat);
            }
        }

        protected override void InitUI()
		{
            base.InitUI();

            countStr = DXString.Get("record.metric.count");
            unitsStr = DXString.Get(metric.GetUnitsKey("distance", true));

            // The two added auto columns hold countLbl at column 2 and totalLbl at column 3 of
            // row1.
            row1.AddAutoColumn();
            row1.AddAutoColumn();

			countLbl = new DXLabel { };
            StyleHeader(countLbl);
            row1.Add(countLbl, 2, 0);

            totalLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0) };
            StyleHeader(totalLbl);
            row1.Add(totalLbl, 3, 0);

            row2.ColumnSpacing = 5;

			valueLbl = new DXLabel { Text = emptyStr, Margin = new Thickness(0, -4, 0, 0) };
            StyleDigits(valueLbl);
            row2.AddAutoColumn();
            row2.Add(valueLbl, 0, 0);

            // The units label stays hidden until the first value is recorded. HandleUndo hides it
            // again once no values remain.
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
            
            // This shows a count of 0 and a total of 0.0 before any entry.
            UpdateValues();

            // The keypad accepts 0 to 9999.9 with one decimal. Completed sends a finished entry to
            // OnKeypadDone.
            keypad = new DXKeypad(true)
            {
                MinValue = 0,
                MaxValue = 9999.9F,
                MaxDecimals = 1,
                Completed = OnKeypadDone
            };
        }

        private void UpdateValues()
		{
            // The count text joins the localized word and the number with a space. The total keeps
            // one decimal, so 7.26 shows as 7.3.
            countLbl.Text = string.Format("{0} {1}", countStr, count);
            totalLbl.Text = string.Format("{0:F1}", total);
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
