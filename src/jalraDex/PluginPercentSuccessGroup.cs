/*
 * Shows a group-wide success count and success percentage for the percent-success metric, counting
 * stats with the Attempt value as successes. InitLogic zeroes the tallies and subscribes to the
 * stats each PluginPercentSuccessView sends. It adds one for a new stat and removes one for an
 * undo. InitUI builds the labels, and UpdateValues recomputes the percentage and refreshes them.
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
    public class PluginPercentSuccessGroup : PluginGroup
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

        DXLabel successHeader;
        DXLabel percentHeader;

        DXLabel successLbl;
        DXLabel percentLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            totalAttempts = 0;
            attempts = 0;
            errors = 0;
            percent = 0;

            MessagingCenter.Subscribe<PluginPercentSuccessView, Stat>(this, "PluginPercentSuccess", (sender, stat) =>
            {
                // Only stats that belong to this group change the tallies.
                if (StatForGroup(stat))
                {
                    bool undo = stat.IsUndo;
                    ValueIndex valueIndex = (ValueIndex)stat.Value;

                    // totalAttempts counts every stat, errors included, so it is the denominator.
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

            successHeader = new DXLabel { Text = DXString.Get("record.metric.success") };
            StyleHeader(successHeader);
            AddFixedColumn(ColumnWd);
            Add(successHeader, 1, 0);

            percentHeader = new DXLabel { Text = DXString.Get("record.metric.pct") };
            StyleHeader(percentHeader);
            AddAutoColumn();
            Add(percentHeader, 2, 0);

            successLbl = new DXLabel();
            StyleValue(successLbl);
            Add(successLbl, 1, 1);

            percentLbl = new DXLabel();
            StyleValue(percentLbl);
            Add(percentLbl, 2, 1);

            // UpdateValues writes to the labels, so it relies on them having been created above.
            UpdateValues();
        }

        private void UpdateValues()
        {
            // With zero stats this gives 0; 6 Attempt stats among 8 give 0.75, which shows as
            // 75.0.
            percent = totalAttempts > 0 ? attempts / totalAttempts : 0;

            // The success label shows the number of Attempt stats.
            successLbl.Text = $"{attempts}";
            percentLbl.Text = totalAttempts > 0 ? $"{percent * 100:F1}" : emptyStr;
        }
    }
}
