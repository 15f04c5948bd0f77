/*
 * Shows a group's conversion tally and conversion percentage, fed by the Stat messages that
 * PluginPercentConvertView sends under "PluginPercentConvert". Each message that passes
 * StatForGroup counts once in totalAttempts, whatever its kind, and once in its own tally. All of
 * these changes are reversed when the stat is marked IsUndo. UpdateValues then recomputes the
 * percentage and rewrites the labels that InitUI creates.
 */
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;
using System;
using Xamarin.Forms;
using static TorvoVik.UI.Control.Grid.DXGrid;

namespace jalraDex {
    public class PluginPercentConvertGroup : PluginGroup {
        /// <summary>
        /// totalAttempts counts every stat of both kinds and is the denominator of the percentage;
        /// attempts tracks only attempt stats.
        /// </summary>
        private float totalAttempts;
        private float attempts;
        private float conversions;
        private float percent;

        private DXLabel convertHeader;
        private DXLabel percentHeader;

        private DXLabel convertLbl;
        private DXLabel percentLbl;

        protected override void InitLogic() {
            base.InitLogic();
            totalAttempts = 0;
            attempts = 0;
            conversions = 0;
            percent = 0;

            MessagingCenter.Subscribe<PluginPercentConvertView, Stat>(this, "PluginPercentConvert", (sender, stat) => {
                if (StatForGroup(stat)) {
                    bool undo = stat.IsUndo;

                    // The enum order here must match the view's ValueIndex, because only the
                    // number travels in the Stat.
                    ValueIndex vi = (ValueIndex) stat.Value.Value;
                    totalAttempts += undo ? -1 : 1;
                    switch (vi) {
                        case ValueIndex.Attempt:
                            attempts += undo ? -1 : 1;
                            break;
                        case ValueIndex.Conversion:
                            conversions += undo ? -1 : 1;
                            break;
                    }

                    UpdateValues();
                }
            });
        }

        protected override void InitUI() {
            base.InitUI();

            convertHeader = new DXLabel() {
                Text = metric.Label2.ToUpper()
            };
            StyleHeader(convertHeader);
            AddFixedColumn(ColumnWd);
            Add(convertHeader, 1, 0);

            percentHeader = new DXLabel() {
                Text = DXString.Get("record.metric.pct")
            };
            StyleHeader(percentHeader);
            AddAutoColumn();
            Add(percentHeader, 2, 0);

            convertLbl = new DXLabel();
            StyleValue(convertLbl);
            Add(convertLbl, 1, 1);

            percentLbl = new DXLabel();
            StyleValue(percentLbl);
            Add(percentLbl, 2, 1);

            UpdateValues();
        }

        private void UpdateValues() {
            // One conversion out of four stats gives 0.25, shown as 25.0 with no percent sign.
            // With no stats, the label shows emptyStr.
            percent = totalAttempts > 0 ? conversions / totalAttempts : 0;
            convertLbl.Text = conversions.ToString();
            percentLbl.Text = totalAttempts > 0 ? $"{percent * 100:F1}" : emptyStr;
        }

        private enum ValueIndex {
            Attempt,
            Conversion
        }
    }
}
