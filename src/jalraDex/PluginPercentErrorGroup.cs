/*
 * Shows a group-wide error count and error percentage for the percent-error metric. InitLogic
 * zeroes the tallies and subscribes to the stats each PluginPercentErrorView sends. It adds one
 * for a new stat and removes one for an undo. InitUI builds the header and value labels, and
 * UpdateValues recomputes the percentage and refreshes both labels.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginPercentErrorGroup : PluginGroup
    {
        enum ValueIndex
        {
            Attempt,
            Error
        }

        float totalAttempts;
        float attempts;
        float errors;
        float percent;

        DXLabel errorHeader;
        DXLabel percentHeader;

        DXLabel errorLbl;
        DXLabel percentLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            totalAttempts = 0;
            attempts = 0;
            errors = 0;
            percent = 0;

            MessagingCenter.Subscribe<PluginPercentErrorView, Stat>(this, "PluginPercentError", (sender, stat) =>
            {
                // Only stats that belong to this group change the tallies.
                if (StatForGroup(stat))
                {
                    bool undo = stat.IsUndo;
                    ValueIndex valueIndex = (ValueIndex)stat.Value;

                    // totalAttempts counts every stat, errors included, so it is the denominator
                    // for the percentage.
                    totalAttempts += undo ? -1 : 1;
                    switch (valueIndex)
                    {
                        case ValueIndex.Attempt:
                            attempts += undo ? -1 : 1;
                            break;
                        case ValueIndex.Error:
                            errors += undo ? -1 : 1;
                            break;
                    }

                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            errorHeader = new DXLabel { Text = DXString.Get("record.metric.err") };
            StyleHeader(errorHeader);
            AddFixedColumn(ColumnWd);
            Add(errorHeader, 1, 0);

            percentHeader = new DXLabel { Text = DXString.Get("record.metric.pct") };
            StyleHeader(percentHeader);
            AddAutoColumn();
            Add(percentHeader, 2, 0);

            errorLbl = new DXLabel();
            StyleValue(errorLbl);
            Add(errorLbl, 1, 1);

            percentLbl = new DXLabel();
            StyleValue(percentLbl);
            Add(percentLbl, 2, 1);

            // UpdateValues writes to the labels, so it relies on them having been created above.
            UpdateValues();
        }

        private void UpdateValues()
        {
            // With zero stats this gives 0 instead of dividing by zero; 2 errors among 8 stats
            // give 0.25, which shows as 25.0 with no percent sign.
            percent = totalAttempts > 0 ? errors / totalAttempts : 0;

            errorLbl.Text = $"{errors}";
            percentLbl.Text = totalAttempts > 0 ? $"{percent * 100:F1}" : emptyStr;
        }
    }
}
