/*
 * Records attempt and error taps for one player on the percent-error metric and shows that
 * player's error count and error percentage. Each tap goes through RecordStat. It creates a Stat
 * when none is given, updates the local counters, pushes the stat onto the undo stack and sends it
 * to PluginPercentErrorGroup. HandleUndo reverses the counters and sends the same stat flagged as
 * an undo, so the group reverses too.
 */
using TorvoVik.UI.Control;
using TorvoVik.Utils;
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control.Button;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace jalraDex
{
    public class PluginPercentErrorView : PluginView
    {
        #region VARIABLES
        /// <summary>
        /// These values double as button column indexes and as the recorded stat Value: Attempt is
        /// 0 and Error is 1.
        /// </summary>
        public enum ValueIndex
        {
            Attempt,
            Error
        }

        float attempts;
        float errors;
        float count;
        float percent;

        DXLabel errorLbl;
        DXLabel percentLbl;

        string attemptStr, errorStr;

        /// <summary>
        /// Button colours indexed by button column, so Attempt uses DXStyle.Action and Error uses
        /// DXStyle.Negative.
        /// </summary>
        readonly Color[] ColorRange = new Color[]
        {
            DXStyle.Action,
            DXStyle.Negative
        };
        #endregion

        #region LOGIC

        protected override void InitLogic()
        {
            base.InitLogic();

            attempts = 0;
            errors = 0;
            count = 0;
        }
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            string action = null;
            ValueIndex valueIndex = (ValueIndex)value;
            switch (valueIndex)
            {
                case ValueIndex.Attempt:
                    action = attemptStr;
                    break;
                case ValueIndex.Error:
                    action = errorStr;
                    break;
            }

            // A tap passes null and gets a new Stat that holds count, errors and percent as they
            // stood before this tap. A stat passed in is reused, and only its effect on the
            // counters is replayed.
            if (stat == null)
                stat = await CreateStat(new Stat
                {
                    Action = action,
                    Value = value,
                    Count = count,
                    Total = errors,
                    Average = percent
                });

            count++;
            switch (valueIndex)
            {
                case ValueIndex.Attempt:
                    attempts++;
                    break;
                case ValueIndex.Error:
                    errors++;
                    break;
            }

            RecordUndo.Instance.Push(stat);
            UpdateValues();

            // The group adds this stat to its own tallies when it arrives.
            MessagingCenter.Send(this, "PluginPercentError", stat);
        }
        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                count--;
                switch ((ValueIndex)stat.Value)
                {
                    case ValueIndex.Attempt:
                        attempts--;
                        break;
                    case ValueIndex.Error:
                        errors--;
                        break;
                }

                UpdateValues();

                // This flag tells the group to subtract instead of add.
                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginPercentError", stat);
            }
        }
        #endregion

        protected override void InitUI()
        {
            base.InitUI();

            attemptStr = DXString.Get("record.metric.att");
            errorStr = DXString.Get("record.metric.err");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            errorLbl = new DXLabel();
            StyleHeader(errorLbl);
            row1.Add(errorLbl, 2, 0);
            percentLbl = new DXLabel { Margin = new Thickness(0, 0, 3, 0) };
            StyleHeader(percentLbl);
            row1.Add(percentLbl, 3, 0);

            row2.ColumnSpacing = 4;
            CreateButton(attemptStr);
            CreateButton(errorStr);

            UpdateValues();
        }

        private void CreateButton(string label)
        {
            // ColumnCount read before the column is added is the new column's index. With buttons
            // created in enum order, this index is also the button's ValueIndex and its ColorRange
            // slot.
            int columnIndex = row2.ColumnCount;
            row2.AddFixedColumn(50);
            DXButton button = new DXButton
            {
                Data = columnIndex,
                Text = label,
                CustomColor = ColorRange[columnIndex],
                Type = DXButton.ButtonType.Custom,
                Margin = new Thickness(0, 1, 0, 0),
                TapMode = DXButton.ButtonTapMode.OnDown,
                CustomTapped = OnButtonTapped
            };
            StyleButton(button);
            row2.Add(button, columnIndex, 0);
        }

        private void UpdateValues()
        {
            // Percent is errors over all taps: 1 error in 4 taps shows as 25.0%.
            percent = count > 0 ? errors / count : 0;

            errorLbl.Text = $"{errorStr} {errors}";
            percentLbl.Text = count > 0 ? $"{percent * 100:F1}%" : emptyStr;
        }
        private void OnButtonTapped(DXButton button)
        {
            int columnIndex = (int)button.Data;
            ValueIndex valueIndex = (ValueIndex)columnIndex;

            RecordStat(null, (float)valueIndex);
        }
    }
}
