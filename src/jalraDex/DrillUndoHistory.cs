/*
 * Shows the four most recent recorded stats as fading text lines, with the newest on top. New
 * stats arrive through the "RecordUndoPush" message from RecordUndo and push older lines down.
 * PopStat undoes the newest stat and redraws every line from RecordUndo's own stack, so the
 * display follows the stack after an undo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillUndoHistory : DXGridLayout
    {
        private const int StackSize = 4;

        private readonly List<DXLabel> lineLbls;

        /// <summary>
        /// Opacity for each row, indexed by row, so it needs one entry per StackSize.
        /// </summary>
        private readonly double[] AlphaScale = new double[] { 1, 0.65, 0.4, 0.2 };

        public DrillUndoHistory()
        {
            // Container layout setup
            Padding = 0;
            RowSpacing = 1;
            ColumnSpacing = 0;

            // Setup text labels
            lineLbls = new List<DXLabel>(StackSize);

            for (int i = 0; i < StackSize; i++)
            {
                var lineLbl = new DXLabel
                {
                    TextColor = DXUtils.ColorWithAlpha(DXStyle.Light2, AlphaScale[i]),
                    FontResource = DXLabel.FontType.Roboto,
                };

                lineLbls.Add(lineLbl);

                Add(lineLbl, 0, i);
            }

            MessagingCenter.Subscribe<RecordUndo, Stat>(this, "RecordUndoPush", (sender, stat) =>
            {
                PushStat(stat);
            });
        }

        public void Reset()
        {
            foreach ( DXLabel label in lineLbls )
            {
                label.Text = string.Empty;
            }
        }

        private void PushStat(Stat stat)
        {
            // Shifts from the bottom up so that each line copies its neighbour before that
            // neighbour is overwritten; the fourth line's old text is dropped.
            for (int i = StackSize - 1; i > 0; i--)
            {
                lineLbls[i].Text = lineLbls[i - 1].Text;
            }

            lineLbls[0].Text = CreateLine(stat);
        }

        public async Task<bool> PopStat()
        {
            // The pop finishes before the peek, so the lines show the stack as it is after the
            // undo.
            await RecordUndo.Instance.Pop();

            List<Stat> stats = RecordUndo.Instance.Peek(StackSize);
            int count = stats.Count;

            for (int i = 0; i < StackSize; i++)
            {
                lineLbls[i].Text = i < count ? CreateLine(stats[i]) : string.Empty;
            }

            // True when nothing is left to undo, with all lines blank.
            return count == 0;
        }

        private string CreateLine(Stat stat)
        {
            bool isTablet = DXDevice.IsTablet;
            // GetAbbrevFirst gets 12 on tablets and 8 on phones, and Truncate then caps the result
            // at 32 or 28 characters. The line reads as player, metric short name and action,
            // joined by spaces.
            String firstName = stat.Player.GetAbbrevFirst(isTablet ? 12 : 8);
            int cardChars = isTablet ? 32 : 28;
            String player = DXUtils.Truncate(firstName, cardChars);
            String metric = stat.Metric.ShortName;
            String action = stat.Action;

            return player + " " + metric + " " + action;
        }

        public override void UpdateLayout(LayoutType type)
        {
            double fontSize = 12;

            // Portrait and mobile landscape use 11-point text; other layouts use 12.
            switch ( type )
            {
                case LayoutType.Portrait:
                case LayoutType.MobileLandscape:
                    fontSize = 11;
                    break;
            }

            foreach (DXLabel label in lineLbls)
            {
                label.FontSize = fontSize;
            }
        }
    }
}
