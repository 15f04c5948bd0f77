/*
 * Shows a group's conversion count and efficiency, kept in step with efficiency views through
 * "PluginPercentEfficiency" messages. Each accepted stat's value marks it as an attempt, a
 * conversion or an error. The handler adds one to totalAttempts and to that kind's tally, or
 * removes one for an undo. UpdateValues then recomputes efficiency as conversions minus errors,
 * divided by totalAttempts.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class PluginPercentEfficiencyGroup : PluginGroup
    {
        /// <summary>
        /// Must match the order of PluginPercentEfficiencyView.ValueIndex, because stat values are
        /// those indexes cast to float.
        /// </summary>
        private enum ValueIndex { Attempt, Conversion, Error };

        /// <summary>
        /// totalAttempts counts stats of every kind, while attempts counts only those of the
        /// Attempt kind.
        /// </summary>
        private float totalAttempts;
        private float attempts;
        private float conversions;
        private float errors;
        private float percent;

        private DXLabel convertHeader, percentHeader;
        private DXLabel convertLbl, percentLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            totalAttempts = 0;
            attempts = 0;
            conversions = 0;
            errors = 0;
            percent = 0;

            MessagingCenter.Subscribe<PluginPercentEfficiencyView, Stat>(this, "PluginPercentEfficiency", (sender, stat) =>
            {
                if(StatForGroup(stat))
                {
                    var undo = stat.IsUndo;
                    ValueIndex type = (ValueIndex)(int)stat.Value;

                    totalAttempts += undo ? -1 : 1;

                    switch(type)
                    {
                        case ValueIndex.Attempt: attempts += undo ? -1 : 1; break;
                        case ValueIndex.Conversion: conversions += undo ? -1 : 1; break;
                        case ValueIndex.Error: errors += undo ? -1 : 1; break;
                    }

                    UpdateValues();
                }
            });
        }
        
        protected override void InitUI()
        {
            base.InitUI();

            convertHeader = new DXLabel { Text = metric.Label2.ToUpper() };
            StyleHeader(convertHeader);
            AddFixedColumn(ColumnWd);
            Add(convertHeader, 1, 0);

            percentHeader = new DXLabel { Text = DXString.Get("record.metric.eff") };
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

        private void UpdateValues()
        {
            // With 3 conversions, 1 error and 8 stats in all, efficiency is 0.25 and "#.000" shows
            // it as .250. The value goes negative when errors outnumber conversions, and emptyStr
            // is shown until a stat arrives.
            percent = totalAttempts > 0 ? (conversions - errors) / totalAttempts : 0;
            
            convertLbl.Text = $"{conversions}";
            percentLbl.Text = totalAttempts > 0 ? $"{percent:#.000}" : emptyStr;
        }
    }
}
