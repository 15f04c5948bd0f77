/*
 * Records speed values for one view through a keypad limited to 0 to 999.9 with one decimal, and
 * shows a running count and average in row1's headers. A completed keypad entry calls RecordStat
 * with no stat. RecordStat creates a Stat, updates the totals, pushes the stat on RecordUndo and
 * broadcasts it under "PluginMeasureSpeed" for PluginMeasureSpeedGroup. HandleUndo reverses one of
 * this view's stats, puts the last remaining value back in the display, and re-sends the stat
 * marked IsUndo so listeners subtract it.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;
using System;
using Xamarin.Forms;
using static TorvoVik.UI.Control.Grid.DXGrid;

namespace jalraDex {
    public class PluginMeasureSpeedView : PluginView {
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

        protected override void InitLogic() {
            base.InitLogic();
            count = 0;
            total = 0;
            average = 0;
        }

        /// <summary>
        /// value must be non-null, since value.Value is read. As an async void override, this
        /// method cannot be awaited by its callers.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value) {
            base.RecordStat(stat, value);

            String action = value.ToString();

            if (stat == null) {
                // The new Stat records count, total and average as they stood before this entry,
                // because the fields are only updated below.
                stat = await CreateStat(new Stat {
                    Action = action,
                    Value = value,
                    Count = count,
                    Total = total,
                    Average = average
                });
            }

            // These updates run after the await, so count and total change only once CreateStat
            // has finished.
            count++;
            total += value.Value;
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            MessagingCenter.Send(this, "PluginMeasureSpeed", stat);
        }

        protected override void HandleUndo(Stat stat) {
            if (StatForView(stat)) {
                count--;
                total -= stat.Value.Value;
                // When entries remain, the display shows the last value left; with none it clears.
                bool hasCounts = count > 0;

                // FindLast skips the undone stat. While count stays above zero, another matching
                // stat is expected in activity.Stats to supply the value.
                valueLbl.Text = hasCounts ? activity.Stats.FindLast(s => s != stat && StatForView(s)).Value.ToString() : emptyStr;
                unitsLbl.IsVisible = hasCounts;
                keypad.Reset();
                UpdateValues();

                // IsUndo is set before sending so the group subtracts the value instead of adding
                // it.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginMeasureSpeed", stat);
            }
        }

        protected override void InitUI() {
            base.InitUI();

            bool ios = DXDevice.IsIOS;

            countStr = DXString.Get("record.metric.count");
            avgStr = DXString.Get("record.metric.avg");
            unitsStr = DXString.Get("units.speed.us");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            countLbl = new DXLabel();
            StyleHeader(countLbl);
            row1.Add(countLbl, 2, 0);

            avgLbl = new DXLabel() {
                Margin = new Thickness(0, 0, 3, 0)
            };
            StyleHeader(avgLbl);
            row1.Add(avgLbl, 3, 0);

            row2.ColumnSpacing = 5;

            valueLbl = new DXLabel() {
                Text = emptyStr,
                Margin = new Thickness(0, -4, 0, 0)
            };
            StyleDigits(valueLbl);
            row2.AddAutoColumn();
            row2.Add(valueLbl, 0, 0);

            unitsLbl = new DXLabel() {
                IsVisible = false,
                Text = unitsStr,
                Margin = new Thickness(-2, 0, 0, 0)
            };
            StyleDigits(unitsLbl);
            unitsLbl.FontSize = 12;
            unitsLbl.Horizontal = LayoutOptions.Start;
            unitsLbl.Vertical = LayoutOptions.End;
            row2.AddAutoColumn();
            row2.Add(unitsLbl, 1, 0);

            keypadBtn = new DXIconButton() {
                Resource = "analyze",
                Size = ButtonHt,
                HasShadow = true,
                IconColor = DXStyle.Action,
                Margin = DXUtils.Top(2),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.End,
                ButtonTapped = OnKeypadTapped
            };
            row2.AddStarColumn();
            row2.Add(keypadBtn, 2, 0);

            // This runs before the keypad is built, which works because UpdateValues only touches
            // the two header labels.
            UpdateValues();

            // Keypad
            keypad = new DXKeypad(true) {
                MinValue = 0,
                MaxValue = 999.9f,
                MaxDecimals = 1,
                Completed = OnKeypadDone
            };
        }

        /// <summary>
        /// Example: a total of 45 over a count of 2 gives 22.5, shown after avgStr and formatted by
        /// FloatColumn.ToString. With a count of 0, the average text is emptyStr.
        /// </summary>
        private void UpdateValues() {
            average = count > 0 ? total / count : 0;
            String avg = count > 0 ? FloatColumn.ToString(average) : emptyStr;

            countLbl.Text = $"{countStr} {count}";
            avgLbl.Text = $"{avgStr} {avg}";
        }

        void OnKeypadTapped() {
            keypad.NumberText = valueLbl.Text;
            keypad.Show(keypadBtn, 0, 0);
        }

        /// <summary>
        /// RecordStat is not awaited, so the label text and units visibility change while the stat
        /// may still be in creation.
        /// </summary>
        void OnKeypadDone() {
            RecordStat(null, keypad.Number);
            valueLbl.Text = keypad.NumberText;
            unitsLbl.IsVisible = true;
        }
    }
}
