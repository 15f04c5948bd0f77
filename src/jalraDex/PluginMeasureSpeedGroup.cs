/*
 * Shows a running count and average of speed entries for a group, fed by the Stat messages that
 * PluginMeasureSpeedView sends under "PluginMeasureSpeed". Each message that passes StatForGroup
 * adds its value, or takes it back when the stat is marked IsUndo. UpdateValues then recomputes
 * the average and rewrites the two value labels that InitUI creates.
 */
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Grid;
using TorvoVik.Utils;
using System;
using Xamarin.Forms;
using static TorvoVik.UI.Control.Grid.DXGrid;

namespace jalraDex {
    public class PluginMeasureSpeedGroup : PluginGroup {
        private float count;
        private float total;
        private float average;

        private DXLabel countHeader;
        private DXLabel averageHeader;

        private DXLabel countLbl;
        private DXLabel averageLbl;

        protected override void InitLogic() {
            base.InitLogic();
            count = 0;
            total = 0;
            average = 0;

            MessagingCenter.Subscribe<PluginMeasureSpeedView, Stat>(this, "PluginMeasureSpeed", (sender, stat) => {
                if (StatForGroup(stat)) {
                    bool undo = stat.IsUndo;
                    float val = stat.Value.Value;

                    // An undo message removes one entry and its value, so a record followed by its
                    // undo leaves count and total where they were.
                    count += undo ? -1 : 1;
                    total += undo ? -val : val;

                    UpdateValues();
                }
            });
        }

        protected override void InitUI() {
            base.InitUI();

            countHeader = new DXLabel() {
                Text = DXString.Get("record.metric.count")
            };
            StyleHeader(countHeader);
            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            averageHeader = new DXLabel() {
                Text = DXString.Get("record.metric.avg")
            };
            StyleHeader(averageHeader);
            AddAutoColumn();
            Add(averageHeader, 2, 0);

            countLbl = new DXLabel();
            StyleValue(countLbl);
            Add(countLbl, 1, 1);

            averageLbl = new DXLabel();
            StyleValue(averageLbl);
            Add(averageLbl, 2, 1);

            UpdateValues();
        }

        private void UpdateValues() {
            // With no entries the average is 0 and its label shows emptyStr instead of dividing by
            // zero; a total of 45 over a count of 2 gives 22.5.
            average = count > 0 ? total / count : 0;
            countLbl.Text = count.ToString();
            averageLbl.Text = count > 0 ? FloatColumn.ToString(average) : emptyStr;
        }
    }
}
