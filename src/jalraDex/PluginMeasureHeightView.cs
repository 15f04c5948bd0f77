/*
 * Lets the user enter height measurements for one player and shows a running count and average.
 * Tapping the value button opens a numeric keypad when the metric uses short units, or a height
 * picker otherwise. The chosen value goes to RecordStat, which creates a stat, pushes it on the
 * undo stack, refreshes the labels and broadcasts the stat so the group view follows. HandleUndo
 * reverses one entry, puts the last remaining value back on display and broadcasts the same stat
 * flagged as an undo.
 */
using static TorvoVik.UI.DXStyle;
using static TorvoVik.Utils.DXString;
using static TorvoVik.Utils.DXUnits;
using static jalraDex.StatResources;

using TorvoVik.UI.Control;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginMeasureHeightView : PluginView
    {
        # region Private members

        /// <summary>
        /// Kept as floats so that total divided by count gives a fractional average.
        /// </summary>
        private float count;
        private float total;
        private float average;

        private TorvoVik.UI.Control.DXLabel countLbl;
        private TorvoVik.UI.Control.DXLabel avgLbl;
        private TorvoVik.UI.Control.DXLabel valueLbl;
        private TorvoVik.UI.Control.DXLabel unitsLbl;

        private TorvoVik.UI.Control.Button.DXIconButton valueBtn;
        private TorvoVik.UI.Control.DXKeypad keypad;
        private TorvoVik.UI.Control.Picker.DXHeightPicker picker;

        private string countStr;
        private string avgStr;
        private string unitsStr;

        # endregion

        # region Protected methods

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;
        }

        /// <summary>
        /// A stat that is passed in is recorded as it is. When stat is null, a new one is created
        /// carrying the value together with the count, total and average from before this entry.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            var action = value.ToString();

            if (stat == null)
            {
                stat = await CreateStat(new Stat
                {
                    Action = action,
                    Value = value,
                    Count = count,
                    Total = total,
                    Average = average
                });
            }

            // Count and total change only after the stat is built, so the figures stored in the
            // stat describe the state before this value.
            count += 1;
            total += (float)value;

            RecordUndo.Instance.Push(stat);

            UpdateValues();

            // The group view consumes this message and adds the value to its own count and total.
            MessagingCenter.Send(this, "PluginMeasureHeight", stat);
        }

        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                // For example, entries of 60, 70 and 80 (count 3, total 210) with the 80 undone
                // leave count 2, total 130 and an average of 65.
                count -= 1;
                total -= (float)stat.Value;

                var haveStat = count > 0;

                // Shows the last value left, as it was shown when entered.
                float? last = haveStat ? activity.Stats.FindLast(s => s != stat && StatForView(s)).Value : null;
                valueLbl.Text = !haveStat ? emptyStr : metric.IsShortUnits ? last.ToString() : FromInches((float)last);

                if (unitsLbl != null)
                {
                    unitsLbl.IsVisible = haveStat;
                }

                keypad?.Reset();
                UpdateValues();

                // The flag makes the group's handler subtract the value instead of adding it.
                stat.IsUndo = true;

                MessagingCenter.Send(this, "PluginMeasureHeight", stat);
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            countStr = Get("record.metric.count");
            avgStr = Get("record.metric.avg");
            unitsStr = Get("units.height.abbrev.us");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            countLbl = new DXLabel();

            StyleHeader(countLbl);

            row1.Add(countLbl, 2, 0);

            avgLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0) };

            StyleHeader(avgLbl);

            row1.Add(avgLbl, 3, 0);

            row2.ColumnSpacing = 5d;

            valueLbl = new DXLabel { Text = emptyStr, Margin = new Thickness(0, -4, 0, 0) };

            StyleDigits(valueLbl);

            row2.AddAutoColumn();
            row2.Add(valueLbl, 0, 0);

            // Short units get a units label next to the value, hidden until a value exists. Long
            // units get a narrow fixed column instead, so the button sits in column 2 either way.
            var isShortUnits = metric.IsShortUnits;

            if (isShortUnits)
            {
                unitsLbl = new DXLabel
                {
                    IsVisible = false,
                    Text = unitsStr,
                    Margin = new Thickness(-2, 7, 0, 0)
                };

                StyleDigits(unitsLbl);
                
                unitsLbl.FontSize = 12;
                unitsLbl.Horizontal = LayoutOptions.Start;

                row2.AddAutoColumn();
                row2.Add(unitsLbl, 1, 0);
            }
            else
            {
                row2.AddFixedColumn(1d);
            }

            valueBtn = new TorvoVik.UI.Control.Button.DXIconButton
            {
                Resource = isShortUnits ? "analyze" : "measure",
                Size = ButtonHt,
                HasShadow = true,
                IconColor = Action,
                Margin = TorvoVik.Utils.DXUtils.Top(1),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.End,
                IsSticky = true,
                ButtonTapped = OnValueTapped
            };

            row2.AddStarColumn();
            row2.Add(valueBtn, 2, 0);
            UpdateValues();

            // Only one of keypad and picker is created, matching the branch OnValueTapped takes,
            // so the other one stays null.
            if (isShortUnits)
            {
                keypad = new TorvoVik.UI.Control.DXKeypad(true)
                {
                    MinValue = 0f,
                    MaxValue = 999.99f,
                    MaxDecimals = 2,
                    Completed = OnKeypadDone,
                    Closed = OnKeypadClosed
                };
            }
            else
            {
                picker = new TorvoVik.UI.Control.Picker.DXHeightPicker
                {
                    MaxFeet = 999,
                    Selected = OnPickerSelected,
                    Cancelled = OnPickerCancelled
                };

                picker.Init();
            }
        }

        # endregion

        # region Private methods

        private void UpdateValues()
        {
            average = count > 0 ? total / count : 0;

            var avgValue = count > 0 ?
                metric.IsShortUnits ? FloatColumn.ToString(average) : FromInches(average) :
                TorvoVik.Utils.DXString.emptyStr;

            countLbl.Text = string.Format("{0} {1}", countStr, count);
            avgLbl.Text = $"{avgStr} {avgValue}";
        }

        private void OnValueTapped()
        {
            if (metric.IsShortUnits)
            {
                // The keypad and the picker open on the value now shown, so each new entry starts
                // from the last one.
                keypad.NumberText = valueLbl.Text;
                keypad.Show(valueBtn);
            }
            else
            {
                picker.Height = ToInches(valueLbl.Text);
                picker.Show(valueBtn);
            }
        }

        private void OnKeypadDone()
        {
            // The label is set after RecordStat is called. unitsLbl exists here because the keypad
            // is only built for short units.
            RecordStat(null, keypad.Number);

            valueLbl.Text = keypad.NumberText;
            unitsLbl.IsVisible = true;
        }

        private void OnKeypadClosed()
        {
            valueBtn.Reset();
        }

        private void OnPickerSelected(int height)
        {
            // Records the picker's Height property, while the label is built from the height
            // argument passed in.
            RecordStat(null, picker.Height);

            valueLbl.Text = FromInches(height);

            if (unitsLbl != null)
            {
                unitsLbl.IsVisible = true;
            }
        }

        private void OnPickerCancelled()
        {
            valueBtn.Reset();
        }

        # endregion
    }
}
