/*
 * Numeric keypad shown in a popup that builds a number one key at a time and reports when the user
 * accepts it. The digit, decimal and backspace handlers each edit the label text, parse it into
 * number through UpdateNumber, and then call UpdateDone. UpdateDone enables Done only while the
 * value lies within MinValue..MaxValue. The firstEntry flag makes the first accepted key after
 * opening replace whatever number was shown; the flag is cleared by that key and set again when
 * the popup closes. Show wraps the grid in a new popup each time, and Done dismisses it and raises
 * Completed so the caller can read Number.
 */
using System;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    public class DXKeypad : DXGridLayout
    {
        private const string DecimalChar = ".";

        public Action Completed { get; set;}
        public Action Closed { get; set; }

        private readonly DXLabel numberLbl;
        private readonly DXIconButton backBtn;
        private readonly DXIconButton doneBtn;
        private DXPopup popup;
        private float? number;
        public float? Number 
        {
            get => number;
            set => UpdateNumber(value);
        }

        public string NumberText
        {
            get => Number?.ToString();
            set => Number = DXUtils.ConvertToFloat(value);
        }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public int MaxDecimals { get; set; }
        /// <summary>
        /// Reads the text of Number rather than the label, so it is true only when the parsed value
        /// itself prints with a point.
        /// </summary>
        private bool HasDecimal => NumberText != null && NumberText.Contains(DecimalChar);

        private bool firstEntry;
        /// <summary>
        /// Fixed at construction: it adds the decimal key, widens the keypad and lets 0 be typed
        /// first.
        /// </summary>
        private readonly bool floatingPt;

        public DXKeypad(bool floatingPt = false)
        {
            firstEntry = true;
            this.floatingPt = floatingPt;
            BackgroundColor = DXStyle.Dark2;

            var mg = 3.0;
            var lgt = 45.0;
            var septHt = 5.0;
            Padding = new Thickness(mg + 4.0, mg, mg, mg);
            RowSpacing = mg;
            ColumnSpacing = mg;
            Horizontal = LayoutOptions.FillAndExpand;
            Vertical = LayoutOptions.FillAndExpand;

            // Grid layout: row 0 holds the number label across all three columns, rows 1 to 3 hold
            // the digits, and row 4 holds a nested grid of backspace, zero, the optional decimal
            // key and Done.
            AddStarColumns(3);
            AddFixedRow(lgt);

            numberLbl = new DXLabel
            {
                TextColor = DXStyle.Light2,
                FontResource = DXLabel.FontType.Oswald,
                FontSize = 28,
                Horizontal = LayoutOptions.CenterAndExpand,
                Vertical = LayoutOptions.CenterAndExpand
            };

            Add(numberLbl, 0, 0, 3, 1);

            AddFixedRows(3, lgt);
            for (int digit = 1; digit <= 9; digit++)
            {
                var btn = CreateButton(digit);
                // Digits fill the rows left to right from the top. For example, digit 5 gives
                // column 4 % 3 = 1 and row 4 / 3 = 1, which is grid row 2.
                int col = (digit - 1) % 3;
                int row = (digit - 1) / 3;

                Add(btn, col, row + 1);
            }

            // Integer keypad: 3*45 + 4*3 + 5 = 152 wide, and floating point adds two key widths
            // for 242. Height is 5*45 + 6*3 = 243.
            WidthRequest = 3*lgt + 4*mg + septHt + (floatingPt ? lgt*2 : 0);
            HeightRequest = 5*lgt + 6*mg;

            AddFixedRow(lgt);
            var bottomGrid = new DXGridLayout
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = mg
            };
            // With floating point there are five columns: backspace in 0, zero spanning 1 and 2,
            // decimal in 3 and Done in 4. Otherwise backspace, zero and Done take three columns.
            bottomGrid.AddStarColumns(floatingPt ? 5 : 3);

            backBtn = new DXIconButton
            {
                IsDisabled = true,
                Resource = "backspace",
                IconColor = DXStyle.Light1,
                Size = 35.0,
                Margin = new Thickness(-2, 2, 0, 0),
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnBackTapped
            };
            bottomGrid.Add(backBtn, 0, 0);

            var zeroBtn = CreateButton(0);
            bottomGrid.Add(zeroBtn, 1, 0, floatingPt ? 2 : 1, 1);

            if (floatingPt)
            {
                var decimalBtn = new DXButton
                {
                    Text = DecimalChar,
                    TextSize = 22,
                    CustomColor = DXStyle.Action,
                    Type = DXButton.ButtonType.Custom,
                    Horizontal = LayoutOptions.FillAndExpand,
                    Vertical = LayoutOptions.FillAndExpand,
                    TapMode = DXButton.ButtonTapMode.OnDown,
                    CustomTapped = OnDecimalTapped
                };
                bottomGrid.Add(decimalBtn, 3, 0);
            }

            doneBtn = new DXIconButton
            {
                IsDisabled = true,
                Resource = "check_circle",
                IconColor = DXStyle.Positive,
                Size = 35.0,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnDoneTapped
            };
            bottomGrid.Add(doneBtn, floatingPt ? 4 : 2, 0);

            Add(bottomGrid, 0, 4, 3, 1);

            // Must run after numberLbl and backBtn exist, because setting Number writes both.
            Reset();
        }

        private DXButton CreateButton(int digit)
        {
            return new DXButton
            {
                Data = digit,
                Text = digit.ToString(),
                TextSize = 22,
                CustomColor = DXStyle.Action,
                Type = DXButton.ButtonType.Custom,
                Horizontal = LayoutOptions.FillAndExpand,
                Vertical = LayoutOptions.FillAndExpand,
                TapMode = DXButton.ButtonTapMode.OnDown,
                CustomTapped = OnDigitTapped
            };
        }

        public void Show(View view, double adjustX = 0, double adjustY = 0)
        {
            // A new popup is built on every Show, and OnPopupClosed is subscribed to each one.
            popup = new DXPopup(null, this);
            popup.PopupClosed += OnPopupClosed;
            popup.ShowFromView(view, adjustX, adjustY);
        }

        public void Reset()
        {
            Number = null;
        }

        private void UpdateNumber(float? value, bool decimalPt=false)
        {
            number = value;
            // A null value with no point concatenates to an empty string rather than null, so the
            // Length check below sees 0 and disables backspace.
            numberLbl.Text = (value.HasValue ? value.ToString() : null) + (decimalPt ? DecimalChar : string.Empty);
            backBtn.IsDisabled = (numberLbl.Text.Length == 0);
        }

        private void UpdateDone()
        {
            // A null number is no value, so Done stays disabled.
            doneBtn.IsDisabled = (number == null || number < MinValue || number > MaxValue);
        }

        private void OnDigitTapped(DXButton btn)
        {
            var text = numberLbl.Text;
            int digit = (int)btn.Data;
            // In integer mode a leading zero is ignored and the keypad stays in first-entry state.
            if (firstEntry && digit == 0 && !floatingPt) return;

            int length = text.Length;
            // The first key replaces the shown text, so only later keys look for its point.
            int idx = firstEntry ? -1 : text.IndexOf(DecimalChar);
            // Rejects a digit once MaxDecimals digits follow the point. With MaxDecimals 2, '1.2'
            // (length 3, point at 1, 3 - 1 = 2) accepts another digit, but '1.23' (4 - 1 = 3) does
            // not.
            if (idx != -1 && (length - idx) > MaxDecimals) return;

            var s = digit.ToString();
            float? value = DXUtils.ConvertToFloat(firstEntry ? s : text + s);
            // A digit that would push the value past MaxValue leaves number and label unchanged.
            // MinValue is only checked by UpdateDone, so partial values below it can still be
            // typed.
            if (value.HasValue && value <= MaxValue)
            {
                UpdateNumber(value);
                // Digits after the point are shown as typed, so a zero there keeps the point.
                if (idx != -1) numberLbl.Text = text + s;
                firstEntry = false;
                backBtn.IsDisabled = false;
            }

            UpdateDone();
        }

        private void OnDecimalTapped(DXButton btn)
        {
            if (HasDecimal) return;

            // On an empty keypad Number is null, the lifted comparison is false, and the point key
            // does nothing.
            if (Number < MaxValue)
            {
                float? value = DXUtils.ConvertToFloat(numberLbl.Text + DecimalChar);
                if (value.HasValue && value <= MaxValue)
                {
                    // Passing true makes the label show the value's text followed by the point.
                    UpdateNumber(value, true);
                    firstEntry = false;
                    backBtn.IsDisabled = false;
                }

                UpdateDone();
            }
        }

        private void OnBackTapped()
        {
            var text = numberLbl.Text;
            if (string.IsNullOrEmpty(text)) return;

            // Drops the last label character and parses the rest through NumberText, and
            // UpdateNumber then rebuilds the label from the parsed value.
            text = text.Substring(0, text.Length - 1);
            NumberText = text;
            // Uses the trimmed string, so deleting the last character disables backspace.
            backBtn.IsDisabled = (text.Length == 0);
            UpdateDone();
        }

        private void OnDoneTapped()
        {
            popup.Dismiss();
            doneBtn.IsDisabled = true;
            Completed?.Invoke();
        }

        private void OnPopupClosed() {
            // The next opening starts with a replacing first key, while Number keeps its value
            // until then.
            firstEntry = true;
            Closed?.Invoke();
        }
    }
}
