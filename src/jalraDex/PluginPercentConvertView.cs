/*
 * Records attempt and conversion taps for one view, and shows a running conversion tally and
 * conversion percentage in row1's headers. Each of the two buttons carries its ValueIndex as Data,
 * and a tap calls RecordStat with that number. RecordStat creates a Stat, updates the tallies,
 * pushes the stat on RecordUndo and broadcasts it under "PluginPercentConvert" for
 * PluginPercentConvertGroup. HandleUndo reverses one of this view's stats and re-sends it marked
 * IsUndo so listeners subtract it.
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
    public class PluginPercentConvertView : PluginView {
        /// <summary>
        /// Indexed by button column: the attempt button gets DXStyle.Action and the conversion
        /// button gets DXStyle.Positive.
        /// </summary>
        private readonly Color[] ColorRange = new Color[] { DXStyle.Action, DXStyle.Positive };

        private float attempts;
        private float conversions;
        private float count;
        private float percent;

        private DXLabel convertLbl;
        private DXLabel percentLbl;

        private string attemptStr;
        private string convertStr;

        protected override void InitLogic() {
            base.InitLogic();
            attempts = 0;
            conversions = 0;
            count = 0;
        }

        /// <summary>
        /// value must be non-null and either 0 or 1; any other value leaves action null and changes
        /// only count.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value) {
            base.RecordStat(stat, value);

            String action = null;
            switch ((ValueIndex) value.Value) {
                case ValueIndex.Attempt:
                    action = attemptStr;
                    break;
                case ValueIndex.Conversion:
                    action = convertStr;
                    break;
            }

            if (stat == null) {
                // The Stat records count, conversions and percent as they stood before this tap;
                // here Total holds the conversion tally, not a sum of values.
                stat = await CreateStat(new Stat {
                    Action = action,
                    Value = value,
                    Count = count,
                    Total = conversions,
                    Average = percent
                });
            }

            count++;
            switch ((ValueIndex) value.Value) {
                case ValueIndex.Attempt:
                    attempts++;
                    break;
                case ValueIndex.Conversion:
                    conversions++;
                    break;
            }
            RecordUndo.Instance.Push(stat);

            UpdateValues();

            MessagingCenter.Send(this, "PluginPercentConvert", stat);
        }

        protected override void HandleUndo(Stat stat) {
            if (StatForView(stat)) {
                count--;
                switch ((ValueIndex) stat.Value.Value) {
                    case ValueIndex.Attempt:
                        attempts--;
                        break;
                    case ValueIndex.Conversion:
                        conversions--;
                        break;
                }

                UpdateValues();

                // IsUndo is set before sending so the group reverses its tallies instead of adding
                // to them.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginPercentConvert", stat);
            }
        }

        protected override void InitUI() {
            base.InitUI();

            attemptStr = DXString.Get("record.metric.att");
            // Label2 must be set because ToUpper is called on it. It becomes both the conversion
            // button text and the Action stored on conversion stats.
            convertStr = metric.Label2.ToUpper();

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            convertLbl = new DXLabel();
            StyleHeader(convertLbl);
            row1.Add(convertLbl, 2, 0);

            percentLbl = new DXLabel() {
                Margin = new Thickness(0, 0, 3, 0)
            };
            StyleHeader(percentLbl);
            row1.Add(percentLbl, 3, 0);

            row2.ColumnSpacing = 4;

            CreateButton(attemptStr);
            CreateButton(convertStr);

            UpdateValues();
        }

        private void CreateButton(String label) {
            // The column index taken before the new column is added becomes both the button's Data
            // and its ColorRange index. Buttons must therefore be created in ValueIndex order on
            // an empty row2, so each tap records the right kind and stays within the two colors.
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
            // Example: one conversion in four taps gives 0.25, shown as 25.0%.
            percent = count > 0 ? conversions / count : 0;
            convertLbl.Text = $"{convertStr} {conversions}";
            percentLbl.Text = count > 0 ? $"{percent * 100:F1}%" : emptyStr;
        }

        void OnButtonTapped(DXButton button) {
            var data = (ValueIndex) button.Data;
            RecordStat(null, (float) data);
        }

        public enum ValueIndex {
            Attempt,
            Conversion
        }
    }
}
