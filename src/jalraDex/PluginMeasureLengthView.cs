/*
 * Records length values and shows the view's count and average. Short units take input from a
 * keypad and show a units label. Other units use a height picker and have no units label, so
 * keypad and unitsLbl stay null there, while picker stays null under short units. Both inputs end
 * in RecordStat, which creates a stat if none is passed in, updates count and total, pushes the
 * stat for undo and broadcasts it. HandleUndo reverses one stat and broadcasts it flagged as
 * undone.
 */
using System;

using TorvoVik.Utils;

using Xamarin.Forms;

using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Picker;
using TorvoVik.UI;

namespace jalraDex
{
    public class PluginMeasureLengthView : PluginView
    {
        private float count;
        private float total;
        private float average;

        private DXLabel countLbl;
        private DXLabel avgLbl;
        private DXLabel valueLbl;
        private DXLabel unitsLbl;
        private DXIconButton valueBtn;

        private DXKeypad keypad;
        private DXHeightPicker picker;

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

        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            var action = value.ToString();

            if (stat == null)
			{
                // The stat stores count, total and average as they stood before this value;
                // average was last set by UpdateValues.
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = count, Total = total, Average = average });
            }

            count++;
            total += (float)value;

            // The stat is pushed whether it was created here or passed in, so HandleUndo can later
            // reverse it.
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            // Groups subscribed to this message add the stat to their own count and total.
            MessagingCenter.Send(this, "PluginMeasureLength", stat);
        }

        protected override void HandleUndo(Stat stat)
        {
            // Only stats that StatForView accepts are reversed.
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;

                var hasCounts = count > 0;

                // The label shows the last value left, as it was shown when entered.
                float? last = hasCounts ? activity.Stats.FindLast(s => s != stat && StatForView(s)).Value : null;
                valueLbl.Text = !hasCounts ? emptyStr : metric.IsShortUnits ? last.ToString() : DXUnits.FromInches((float)last);
                // unitsLbl exists only under short units.
                if (unitsLbl != null)
                    unitsLbl.IsVisible = hasCounts;
                // keypad is null under long units, so it is reached through the null-conditional
                // operator.
                keypad?.Reset();

                UpdateValues();

                // IsUndo is set before sending because groups read it to decide whether to
                // subtract.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginMeasureLength", stat);
            }
        }

        protected override void InitUI()
		{
            base.InitUI();

            countStr = DXString.Get("record.metric.count");
            avgStr = DXString.Get("record.metric.avg");
            unitsStr = DXString.Get("units.length.abbrev.us");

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

            // The units label is created only for short units.
            if (metric.IsShortUnits)
            {
                unitsLbl = new DXLabel { IsVisible = false, Text = unitsStr, Margin = new Thickness(-2, 7, 0, 0) };
                StyleDigits(unitsLbl);
                unitsLbl.FontSize = 12f;
                unitsLbl.Horizontal = LayoutOptions.Start;
                row2.AddAutoColumn();
                row2.Add(unitsLbl, 1, 0);
            }
			else
			{
                // A one-unit column takes the place of the units column, so valueBtn still sits at
                // column 2.
                row2.AddFixedColumn(1);
            }

            // The button is sticky. The keypad's Closed handler and the picker's Cancelled handler
            // call Reset on it.
            valueBtn = new DXIconButton
            {
                Resource = metric.IsShortUnits ? "analyze" : "measure",
                Size = ButtonHt,
                HasShadow = true,
                IconColor = DXStyle.Action,
                Margin = DXUtils.Top(1),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.End,
                IsSticky = true,
                ButtonTapped = OnValueTapped
            };
            row2.AddStarColumn();
            row2.Add(valueBtn, 2, 0);
            
            UpdateValues();
            
            if (metric.IsShortUnits)
			{
                // Short units accept 0 to 999.99 with two decimals.
                keypad = new DXKeypad(true)
                {
                    MinValue = 0,
                    MaxValue = 999.99F,
                    MaxDecimals = 2,
                    Completed = OnKeypadDone,
                    Closed = OnKeypadClosed
                };
            }
			else
			{
                picker = new DXHeightPicker
                {
                    MaxFeet = 999,
                    Selected = OnPickerSelected,
                    Cancelled = OnPickerCancelled
                };
                picker.Init();
            }
        }

        private void UpdateValues()
		{
            // For example, values of 30 and 35 give an average of 32.5. With no values the average
            // is 0.
            average = count > 0 ? total / count : 0;

            // The nested conditional gives emptyStr when there are no values. Otherwise it gives
            // float text for short units, or DXUnits.FromInches text for other units.
            var averageStr = count > 0 ? metric.IsShortUnits ? FloatColumn.ToString(average) : DXUnits.FromInches(average) : emptyStr;

            countLbl.Text = string.Format("{0} {1}", countStr, count);
            avgLbl.Text = avgStr + " " + averageStr;
        }

        private void OnValueTapped()
		{
            if (metric.IsShortUnits)
			{
                // Short units prime the keypad with the label text.
                keypad.NumberText = valueLbl.Text;
                keypad.Show(valueBtn);
            }
			else
			{
                // Other units convert the shown text back to inches with DXUnits.ToInches, so the
                // picker opens at the last value.
                picker.Height = DXUnits.ToInches(valueLbl.Text);
                picker.Show(valueBtn);
            }
        }

        private void OnKeypadDone()
		{
            RecordStat(null, keypad.Number);
            valueLbl.Text = keypad.NumberText;
            // This handler is only wired to the short-units keypad, where unitsLbl always exists,
            // so no null check is needed.
            unitsLbl.IsVisible = true;
        }

        private void OnKeypadClosed()
		{
            valueBtn.Reset();
        }

        private void OnPickerSelected(int height)
		{
            // The recorded value comes from picker.Height, while the label uses the handler's
            // height argument.
            RecordStat(null, picker.Height);
            valueLbl.Text = DXUnits.FromInches(height);
            if (unitsLbl != null)
                unitsLbl.IsVisible = true;
        }

        private void OnPickerCancelled()
		{
            valueBtn.Reset();
        }
    }
}
