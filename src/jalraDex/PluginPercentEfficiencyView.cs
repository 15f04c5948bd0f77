/*
 * Records efficiency taps for one metric through three buttons, one each for an attempt, a
 * conversion and an error, and shows the conversion count and the efficiency. A tap passes the
 * button's index to RecordStat. RecordStat picks the action label, creates a stat when none was
 * passed in, updates the tallies, pushes the stat onto RecordUndo and broadcasts it as
 * "PluginPercentEfficiency" for group displays. HandleUndo reverses a stat that StatForView
 * accepts and sends it again, flagged as undo.
 */
using System;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.Utils;
using Xamarin.Forms;
using TorvoVik.UI;

namespace jalraDex
{
    public class PluginPercentEfficiencyView : PluginView
    {
        public enum ValueIndex { Attempt, Conversion, Error };

        /// <summary>
        /// Indexed by the button's column, which gives the attempt, conversion and error buttons
        /// their colors in ValueIndex order.
        /// </summary>
        private readonly Color[] ColorRange = new Color[]
        {
            DXStyle.Action, DXStyle.Positive, DXStyle.Negative
        };

        private float totalAttempts;
        private float attempts;
        private float conversions;
        private float errors;
        private float percent;

        private DXLabel convertLbl, percentLbl;
        private string convertStr;
        private string attemptStr;
        private string errorStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            totalAttempts = 0;
            attempts = 0;
            conversions = 0;
            errors = 0;
            percent = 0;
        }

        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            string action = null;
            // The value is the ValueIndex of the tapped button, from 0 to 2, cast through int.
            var valueIndex = (ValueIndex)(int)value;

            switch (valueIndex)
            {
                case ValueIndex.Attempt: action = attemptStr; break;
                case ValueIndex.Conversion: action = convertStr; break;
                case ValueIndex.Error: action = errorStr; break;
            }

            if (stat == null)
            {
                // The stat is created before the tallies below change, so its Count, Total and
                // Average hold the values from before this tap.
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = attempts, Total = conversions, Average = percent });
            }

            totalAttempts++;

            switch(valueIndex)
            {
                case ValueIndex.Attempt: attempts++; break;
                case ValueIndex.Conversion: conversions++; break;
                case ValueIndex.Error: errors++; break;
            }

            RecordUndo.Instance.Push(stat);
           
            UpdateValues();
            MessagingCenter.Send(this, "PluginPercentEfficiency", stat);
        }

        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                totalAttempts--;

                switch ((ValueIndex)(int)stat.Value)
                {
                    case ValueIndex.Attempt: attempts--; break;
                    case ValueIndex.Conversion: conversions--; break;
                    case ValueIndex.Error: errors--; break;
                }

                UpdateValues();

                // IsUndo is set before the stat is sent, so group subscribers subtract instead of
                // add.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginPercentEfficiency", stat);
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            // The upper-cased label serves as the conversion button text, the action of conversion
            // stats and the prefix of the count label.
            convertStr = metric.Label2.ToUpper();
            attemptStr = DXString.Get("record.metric.att");
            errorStr = DXString.Get("record.metric.err");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            convertLbl = new DXLabel();
            StyleHeader(convertLbl);
            row1.Add(convertLbl, 2, 0);

            percentLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0) };
            StyleHeader(percentLbl);
            row1.Add(percentLbl, 3, 0);

            row2.ColumnSpacing = 3;

            CreateButton(attemptStr);
            CreateButton(convertStr);
            CreateButton(errorStr);

            UpdateValues();
        }

        private void CreateButton(string label)
        {
            // The column index before the new column is added becomes both the button's Data and
            // its ColorRange index. The three CreateButton calls must therefore stay in Attempt,
            // Conversion, Error order, on a row2 with no earlier columns.
            var index = row2.ColumnCount;
            row2.AddFixedColumn(49);

            var button = new DXButton { Data = index, Text = label, CustomColor = ColorRange[index], Type = DXButton.ButtonType.Custom, Margin = new Thickness(0, 1, 0, 0), TapMode = DXButton.ButtonTapMode.OnDown, CustomTapped = OnButtonTapped };
            StyleButton(button);
            row2.Add(button, index, 0);
        }

        private void UpdateValues()
        {
            // Efficiency is conversions minus errors over all taps: 1 attempt, 2 conversions and 1
            // error give 0.25, shown as .250.
            percent = totalAttempts > 0 ? (conversions - errors) / totalAttempts : 0;

            convertLbl.Text = $"{convertStr} {conversions}";
            percentLbl.Text = totalAttempts > 0 ? $"{percent:#.000}" : emptyStr;
        }

        private void OnButtonTapped(DXButton button)
        {
            // Data holds the boxed int column index, which unboxes directly to ValueIndex because
            // the enum's underlying type is int.
            var valueIndex = (ValueIndex)button.Data;

            RecordStat(null, (int)valueIndex);
        }
    }
}
