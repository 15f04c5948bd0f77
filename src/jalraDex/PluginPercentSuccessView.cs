/*
 * Records attempt and error taps for one view. It shows the attempt tally as successes, along with
 * their share of all taps as a percentage. Each of the two buttons carries its ValueIndex as Data,
 * and a tap calls RecordStat with that number. RecordStat creates a Stat, updates the tallies,
 * pushes the stat on RecordUndo and broadcasts it under "PluginPercentSuccess". HandleUndo
 * reverses one of this view's stats and re-sends it marked IsUndo so listeners subtract it.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;
using jalraDex;
using System;
using Xamarin.Forms;
using static TorvoVik.UI.Control.Grid.DXGrid;

namespace jalraDex {
    public class PluginPercentSuccessView : PluginView {
        /// <summary>
        /// Indexed by button column: the attempt button uses DXStyle.Action and the error button
        /// uses DXStyle.Negative.
        /// </summary>
        private readonly Color[] ColorRange = new Color[] { DXStyle.Action, DXStyle.Negative };

        private float attempts;
        private float errors;
        private float count;
        private float percent;

        private DXLabel successLbl;
        private DXLabel percentLbl;

        private string attemptStr;
        private string successStr;

        protected override void InitLogic() {
            base.InitLogic();
            attempts = 0;
            errors = 0;
            count = 0;
        }

        /// <summary>
        /// value must be non-null and either 0 or 1; other values leave action null and change only
        /// count.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value) {
            base.RecordStat(stat, value);

            String action = null;
            switch ((ValueIndex) value.Value) {
                case ValueIndex.Attempt:
                    action = attemptStr;
                    break;
                case ValueIndex.Error:
                    action = DXString.Get("record.metric.err");
                    break;
            }

            if (stat == null) {
                // The Stat stores count, errors and percent as they were before this tap, with
                // Total holding the error tally.
                stat = await CreateStat(new Stat {
                    Action = action,
                    Value = value,
                    Count = count,
                    Total = errors,
                    Average = percent
                });
            }

            count++;
            switch ((ValueIndex) value.Value) {
                case ValueIndex.Attempt:
                    attempts++;
                    break;
                case ValueIndex.Error:
                    errors++;
                    break;
            }
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            MessagingCenter.Send(this, "PluginPercentSuccess", stat);
        }

        protected override void HandleUndo(Stat stat) {
            if (StatForView(stat)) {
                count--;
                switch ((ValueIndex) stat.Value.Value) {
                    case ValueIndex.Attempt:
                        attempts--;
                        break;
                    case ValueIndex.Error:
                        errors--;
                        break;
                }

                UpdateValues();

                // IsUndo is set before sending so listeners can tell an undo apart from a new
                // record.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginPercentSuccess", stat);
            }
        }

        protected override void InitUI() {
            base.InitUI();

            attemptStr = DXString.Get("record.metric.att");
            successStr = DXString.Get("record.metric.success");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            successLbl = new DXLabel();
            StyleHeader(successLbl);
            row1.Add(successLbl, 2, 0);

            percentLbl = new DXLabel() {
                Margin = new Thickness(0, 0, 3, 0)
            };
            StyleHeader(percentLbl);
            row1.Add(percentLbl, 3, 0);

            row2.ColumnSpacing = 4;

            CreateButton(attemptStr);
            CreateButton(DXString.Get("record.metric.err"));

            UpdateValues();
        }

        private void CreateButton(String label) {
            // The column count before the new column is added becomes the button's Data and its
            // ColorRange index, so buttons must be created in ValueIndex order on an empty row2.
            int column = row2.ColumnCount;

            row2.AddFixedColumn(50);


            var button = new DXButton {
                Data = column,
                Text = label,
                CustomColor = ColorRange[column],
                Type = DXButton.ButtonType.Custom,
                Margin = new Thickness(0, 1, 0, 0),
                TapMode = DXButton.ButtonTapMode.OnDown,
                CustomTapped = OnButtonTapped
            };
            StyleButton(button);

            row2.Add(button, column, 0);
        }

        private void UpdateValues() {
            // The success share is attempts over all taps: three attempts and one error give 0.75,
            // shown as 75.0%. With no taps, the label shows emptyStr.
            percent = count > 0 ? attempts / count : 0;
            successLbl.Text = $"{successStr} {attempts}";
            percentLbl.Text = count > 0 ? $"{percent * 100:F1}%" : emptyStr;
        }

        /// <summary>
        /// The Data integer is cast to ValueIndex and then to float, so the stat's value is 0 for
        /// an attempt and 1 for an error.
        /// </summary>
        void OnButtonTapped(DXButton button) {
            var data = (ValueIndex) button.Data;
            RecordStat(null, (float) data);
        }

        public enum ValueIndex {
            Attempt,
            Error
        }
    }
}
