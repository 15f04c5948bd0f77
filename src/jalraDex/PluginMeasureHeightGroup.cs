/*
 * Shows a running count and average height for a group of players. It listens for the height stats
 * posted by the per-player views and keeps only those that belong to this group. For each one it
 * adjusts count and total, subtracting when the stat is an undo, and UpdateValues then recomputes
 * the average and writes both labels. UpdateValues writes to the labels that InitUI creates.
 */
using static TorvoVik.UI.DXStyle;
using static TorvoVik.Utils.DXString;
using static TorvoVik.Utils.DXUnits;
using static jalraDex.StatResources;

using TorvoVik.UI.Control;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginMeasureHeightGroup : PluginGroup
    {
        # region Private members

        private float count;
        private float total;
        private float average;

        private TorvoVik.UI.Control.DXLabel countHeader;
        private TorvoVik.UI.Control.DXLabel averageHeader;
        private TorvoVik.UI.Control.DXLabel countLbl;
        private TorvoVik.UI.Control.DXLabel averageLbl;

        # endregion

        # region Protected methods

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;

            // The subscription is keyed on this instance and receives the message the height view
            // sends on each entry and each undo.
            MessagingCenter.Subscribe<PluginMeasureHeightView, Stat>(this, "PluginMeasureHeight", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var undo = stat.IsUndo;
                    var height = (float)stat.Value;

                    count += undo ? -1 : 1;
                    total += undo ? -height : height;

                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            countHeader = new DXLabel { Text = Get("record.metric.count") };

            StyleHeader(countHeader);
            
            AddFixedColumn(35d);

            Add(countHeader, 1, 0);

            averageHeader = new DXLabel { Text = Get("record.metric.avg") };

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

        # endregion

        # region Private methods

        private void UpdateValues()
        {
            // With no entries the average is zero and its label shows the empty marker instead of
            // a number. For example, entries of 60 and 70 give 65.
            average = count > 0 ? total / count : 0;

            var avgStr = metric.IsShortUnits ? FloatColumn.ToString(average) : FromInches(average);

            countLbl.Text = count.ToString();
            averageLbl.Text = count > 0 ? avgStr : emptyStr;
        }

        # endregion
    }
}
