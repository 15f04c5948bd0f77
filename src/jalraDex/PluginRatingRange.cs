/*
 * Provides two rating plugins: a range rating with one button per value from the metric's MinValue
 * to MaxValue in Step increments, and a plus/minus rating with fixed -1, 0 and +1 buttons. Each
 * record view turns a tap into a Stat, pushes it onto RecordUndo, refreshes its own count and
 * average labels and broadcasts the stat over MessagingCenter. The matching group view listens for
 * that broadcast and keeps a separate running count and total, subtracting when the stat is
 * flagged as an undo. Grid classes tally each stat into a per-player row and a shared totals row.
 * Entry classes edit and check the metric's range settings.
 */
using System;

using Xamarin.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.Data;
using Newtonsoft.Json;
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
    // ------------------------------------------------ 
    // Record View
    // ------------------------------------------------ 
    public class PluginRatingRangeView : PluginView
    {
        /// <summary>
        /// Opacity levels for the value buttons, weakest first. There are five entries, the same as
        /// PluginRatingRangeEntry.MaxValues, so the capped button count can never index below zero.
        /// </summary>
        readonly double[] AlphaScale = new double[] { .35, .50, .65, .75, 1.00 };

        /// <summary>
        /// Running figures for this view only. They start at zero in InitLogic and change on each
        /// recorded or undone stat.
        /// </summary>
        float count;
        float total;
        float average;

        DXLabel countLbl;
        DXLabel avgLbl;
        string countStr;
        string avgStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;
        }

        /// <summary>
        /// Handles both a fresh tap (stat null) and a restore from RecordUndo (stat already
        /// exists). Only a fresh tap creates and persists a new Stat. Both paths push onto the undo
        /// stack, refresh the labels and broadcast to the group views.
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            // Count rises before the Stat is built, while total only rises afterwards, so the
            // stored Count includes this tap but Total and Average do not.
            count++;

            // The action text is the plain number, for example "3".
            var action = value.ToString();
            if (stat == null)
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = count, Total = total, Average = average });
            total += (float)value;

            // A restored stat is pushed back as well, so it can be undone again.
            RecordUndo.Instance.Push(stat);
            UpdateValues();

            // PluginRatingRangeGroup subscribes to this message name and sender type. Renaming
            // either breaks the group totals.
            MessagingCenter.Send(this, "PluginRatingRange", stat);
        }

        /// <summary>
        /// Reverses one earlier RecordStat, but only for a stat of this group, player and metric.
        /// The IsUndo flag tells group listeners to subtract instead of add.
        /// </summary>
        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;
                UpdateValues();

                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginRatingRange", stat);
            }
        }

        /// <summary>
        /// Adds the count and average labels in row1 columns 2 and 3, after the circle and title
        /// from the base class. Then it fills row2 with one star-sized button per allowed value.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();

            countStr = DXString.Get("record.metric.count");
            avgStr = DXString.Get("record.metric.avg");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            countLbl = new DXLabel { };
            StyleHeader(countLbl);
            row1.Add(countLbl, 2, 0);

            avgLbl = new DXLabel { Margin = new Thickness(0, 0, 5, 0) };
            StyleHeader(avgLbl);
            row1.Add(avgLbl, 3, 0);

            row2.ColumnSpacing = 1;

            // The metric values are assumed to be set here, since .Value is read without a check.
            var min   = (int)metric.MinValue.Value;
            var max   = (int)metric.MaxValue.Value;
            var step  = (int)metric.Step.Value;
            // Both ends count as values. For example, min 1, max 6, step 2 gives (6 - 1) / 2 + 1 =
            // 3 buttons, because the division is integer division.
            var buttonCount = (max - min) / step + 1;
            // The limit keeps the row readable. It also keeps alphaIndex inside AlphaScale.
            buttonCount = Math.Min(buttonCount, PluginRatingRangeEntry.MaxValues);

            for (var i = 0; i < buttonCount; i++)
            {
                row2.AddStarColumn();

                // The last button always gets full opacity, and lower values fade. With 3 buttons
                // the indices are 2, 3 and 4, so the alphas are .65, .75 and 1.00.
                var alphaIndex = AlphaScale.Length - buttonCount + i;
                var alpha = AlphaScale[alphaIndex];

                // In the example above the buttons show 1, 3 and 5.
                var value = min + i * step;

                var color = DXUtils.ColorWithAlpha(metric.Color, alpha);

                // Data holds the value as a float, because OnValueTapped casts it straight back.
                var button = new DXButton
                {
                    Data          = (float)value,
                    Text          = value.ToString(),
                    CustomColor   = color,
                    Type          = DXButton.ButtonType.Custom,
                    HasShadow     = true,
                    TapMode       = DXButton.ButtonTapMode.OnDown,
                    CustomTapped  = OnValueTapped,
                };

                StyleButton(button);
                row2.Add(button, i, 0);
            }

            UpdateValues();
        }

        void OnValueTapped(DXButton button)
        {
            var value = (float)button.Data;
            RecordStat(null, value);
        }

        /// <summary>
        /// Recomputes the average from count and total. When count is zero it shows the localized
        /// empty text, which avoids a division by zero and a misleading "0".
        /// </summary>
        void UpdateValues()
        {
            average = count > 0 ? total / count : 0;
            var avgValue = count > 0 ? average.ToString(Shell.Settings.FloatFormat) : emptyStr;

            countLbl.Text = $"{countStr} {count}";
            avgLbl.Text = $"{avgStr} {avgValue}";
        }
    }

    // ------------------------------------------------ 
    // Data
    // ------------------------------------------------
    public class PluginRatingRangeData : PluginData
    {
        /// <summary>
        /// One counter per possible rating, indexed by value minus MinValue. CreateRow sizes it to
        /// metric.ValueRange.
        /// </summary>
        public float[] Values { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }
    }

    // ------------------------------------------------ 
    // Grid View
    // ------------------------------------------------ 
    public class PluginRatingRangeGrid : PluginGrid
    {
        /// <summary>
        /// Only Player and Values are used. They give the first column and the first value column,
        /// and later columns are worked out from the array length.
        /// </summary>
        private enum ColumnName
        {
            Player = 0,
            Values = 1,
            Count = 2,
            Average = 3
        }

        /// <summary>
        /// The Player column, then one column per value, then Count and Average.
        /// </summary>
        protected override int GetColumnCount()
        {
            return metric.ValueRange + 3;
        }

        protected override PluginData CreateRow()
        {
            return new PluginRatingRangeData
            {
                Values = new float[metric.ValueRange]
            };
        }

        /// <summary>
        /// Adds one stat to both the player's row and totalRow. The average is recomputed each time
        /// rather than kept as a running mean.
        /// </summary>
        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var value = (float)stat.Value;
            // The offset from the minimum selects the counter. For example, MinValue 1 and a
            // rating of 3 give index 2.
            var index = (int)(value - metric.MinValue);

            var row = data as PluginRatingRangeData;
            row.Values[index]++;
            row.Count++;
            row.Total   += value;
            row.Average  = row.Total / row.Count;

            var totals = totalRow as PluginRatingRangeData;
            totals.Values[index]++;
            totals.Count++;
            totals.Total += value;
            totals.Average = totals.Total / totals.Count;
        }

        /// <summary>
        /// Maps a grid column to a totals cell. With 5 values, column 0 is the label, 1 to 5 are
        /// value counts, 6 is Count and 7 is Average.
        /// </summary>
        protected override object PopulateTotals(int column)
        {
            var data = totalRow as PluginRatingRangeData;

            var start = (int)ColumnName.Values;
            var end   = start + data.Values.Length;

            if (column == (int)ColumnName.Player)
                return totalStr;
            else if (column < end)
                return data.Values[column - start];
            else if (column == end)
                return data.Count;
            else
                return data.Average.ToString(Shell.Settings.FloatFormat);
        }

        protected override void Format()
        {
            base.Format();

            // Adds one integer column per value after the base columns. The key "Values[i]" binds
            // each column to an element of the row's Values array.
            for (var i = 0; i < metric.ValueRange; i++)
            {
                var column = new IntColumn
                {
                    Key  = $"Values[{i}]",
                    // Column i counts the rating MinValue + i.
                    Text = $"{metric.MinValue + i}",
                    SortMode = DataReflectionMode.Display
                };
                StyleColumn(column);
                Add(column);
            }

            // Count and Average come last, matching the order PopulateTotals assumes.
            var countColumn = new IntColumn
            {
                Key      = "Count",
                Resource = "grid.count",
            };
            StyleColumn(countColumn);
            Add(countColumn);

            var averageColumn = new FloatColumn
            {
                Key      = "Average",
                Resource = "grid.average",
            };
            StyleColumn(averageColumn);
            Add(averageColumn);
        }
    }

    // ------------------------------------------------ 
    // Group View
    // ------------------------------------------------
    public class PluginRatingRangeGroup : PluginGroup
    {
        /// <summary>
        /// Group-level running figures, built only from messages the record views send while this
        /// group view is alive.
        /// </summary>
        float count;
        float total;
        float average;

        DXLabel countHeader;
        DXLabel averageHeader;

        DXLabel countLbl;
        DXLabel averageLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            count   = 0;
            total   = 0;
            average = 0;

            // Receives every stat that a range view broadcasts. StatForGroup keeps only the ones
            // that belong here. An undo message carries the same value with IsUndo set, so the
            // same amount is taken off again.
            MessagingCenter.Subscribe<PluginRatingRangeView, Stat>(this, "PluginRatingRange", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var isUndo = stat.IsUndo;
                    var value = (float)stat.Value;

                    count += isUndo ? -1 : 1;
                    total += isUndo ? -value : value;

                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            countHeader = new DXLabel { Text = DXString.Get("record.metric.count") };
            StyleHeader(countHeader);
            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            averageHeader = new DXLabel { Text = DXString.Get("record.metric.avg") };
            StyleHeader(averageHeader);
            AddFixedColumn(ColumnWd);
            Add(averageHeader, 2, 0);

            countLbl = new DXLabel { };
            StyleValue(countLbl);
            Add(countLbl, 1, 1);

            averageLbl = new DXLabel { };
            StyleValue(averageLbl);
            Add(averageLbl, 2, 1);

            UpdateValues();
        }

        /// <summary>
        /// Shows the bare count and the formatted average, or the empty text before anything is
        /// recorded.
        /// </summary>
        void UpdateValues()
        {
            average = count > 0 ? total / count : 0;

            countLbl.Text = $"{count}";
            averageLbl.Text = count > 0 ? average.ToString(Shell.Settings.FloatFormat) : emptyStr;
        }
    }

    // ------------------------------------------------ 
    // Entry View
    // ------------------------------------------------
    public class PluginRatingRangeEntry : PluginEntry
    {
        /// <summary>
        /// The largest number of rating buttons a range metric may have. IsValid and the record
        /// view's button cap both use it.
        /// </summary>
        public const int MaxValues = 5;

        /// <summary>
        /// Defaults are used when there is no metric yet or a value is unset: min 0, max 4, step 1,
        /// which gives five values. The keypad limits are 0 to 1000 for the ends and 1 to 100 for
        /// the step.
        /// </summary>
        public override void AddControls(DXForm form, Metric metric)
        {
            form.AddExtended(new DXKeypadField { Key = "min", Title = "metric.min", Number = metric != null && metric.MinValue != null ? metric.MinValue : 0, MinValue = 0, MaxValue = 1000, Hint = HintType.RequiredRange, Help = "plugin.rating.range.min" }, false, true);
            form.AddExtended(new DXKeypadField { Key = "max", Title = "metric.max", Number = metric != null && metric.MaxValue != null ? metric.MaxValue : 4, MinValue = 0, MaxValue = 1000, Hint = HintType.RequiredRange, Help = "plugin.rating.range.max" }, false, true);
            form.AddExtended(new DXKeypadField { Key = "step", Title = "metric.step", Number = metric != null && metric.Step != null ? metric.Step : 1, MinValue = 1, MaxValue = 100, Hint = HintType.RequiredRange, Help = "plugin.rating.range.step" }, false, true);
        }

        /// <summary>
        /// Shows an error and returns false on the first rule that fails. It does not change the
        /// form.
        /// </summary>
        public override bool IsValid(DXForm form)
        {
            var isValid = true;

            var min = form.GetInt("min", false).Value;
            var max = form.GetInt("max", false).Value;

            // An equal min and max is rejected, so a range always has at least two ends.
            if (max <= min)
            {
                isValid = false;
                DXAlert.ShowError("metric.max.msg");
            }
            else
            {
                var step = (double)form.GetInt("step", false).Value;
                // The range holds both ends, so 1 to 6 holds six values.
                var size = max - min;
                size = size + 1;
                // The division is done in floating point. For example, 1 to 6 with step 1 gives 6
                // values, which is over 5 and rejected, while step 2 gives 3 and passes.
                var values = (size) / step;
                if (values < 1 || values > MaxValues)
                {
                    isValid = false;
                    DXAlert.ShowError("metric.step.msg", MaxValues.ToString());
                }
            }

            return isValid;
        }

        /// <summary>
        /// Copies the integer form values into the metric's nullable float fields. It should be
        /// called after IsValid passes.
        /// </summary>
        public override void Save(DXForm form, Metric metric)
        {
            float? min  = form.GetInt("min", false);
            float? max  = form.GetInt("max", false);
            float? step = form.GetInt("step", false);

            metric.MinValue = min;
            metric.MaxValue = max;
            metric.Step     = step;
        }
    }

    // ------------------------------------------------ 
    // Grid View
    // ------------------------------------------------ 
    public class PluginRatingPlusMinusGrid : PluginGrid
    {
        /// <summary>
        /// Fixed layout of six columns, with Minuses, Zeroes and Pluses in that order.
        /// </summary>
        private enum ColumnName
        {
            Player   = 0,
            Minuses  = 1,
            Zeroes   = 2,
            Pluses   = 3,
            Count    = 4,
            Average  = 5
        }

        protected override int GetColumnCount()
        {
            return 6;
        }

        protected override PluginData CreateRow()
        {
            return new PluginRatingPlusMinusData
            {
            };
        }

        /// <summary>
        /// Sorts the value by sign into one of three counters. Any negative counts as a minus and
        /// any positive as a plus, not just -1 and +1. Every stat also adds to Count and Total.
        /// </summary>
        protected override void CalculateRow(Stat stat, PluginData data)
        {
            var value = (float)stat.Value;
            float m = 0, z = 0, p = 0;

            if (value < 0)
                m = 1;
            else if (value > 0)
                p = 1;
            else
                z = 1;

            var row = data as PluginRatingPlusMinusData;
            row.Minuses  += m;
            row.Zeroes   += z;
            row.Pluses   += p;
            row.Count    += 1;
            row.Total    += value;
            row.Average   = row.Total / row.Count;

            // The same counts go into the shared totals row.
            var totals = totalRow as PluginRatingPlusMinusData;
            totals.Minuses  += m;
            totals.Zeroes   += z;
            totals.Pluses   += p;
            totals.Count    += 1;
            totals.Total    += value;
            totals.Average   = totals.Total / totals.Count;
        }

        /// <summary>
        /// Unlike the range grid, Average is returned as a raw float. Columns outside the enum
        /// return null.
        /// </summary>
        protected override object PopulateTotals(int column)
        {
            var data = totalRow as PluginRatingPlusMinusData;

            switch ((ColumnName)column)
            {
                case ColumnName.Player:             return totalStr;
                case ColumnName.Minuses:            return data.Minuses;
                case ColumnName.Zeroes:             return data.Zeroes;
                case ColumnName.Pluses:             return data.Pluses;
                case ColumnName.Count:              return data.Count;
                case ColumnName.Average:            return data.Average;
                default: return null;
            }
        }

        /// <summary>
        /// The header texts are fixed labels and are not localized resources.
        /// </summary>
        protected override void Format()
        {
            base.Format();

            var minusColumn = new IntColumn
            {
                Key      = "Minuses",
                Text     = "-1",
            };
            StyleColumn(minusColumn);
            Add(minusColumn);

            var zeroColumn = new IntColumn
            {
                Key      = "Zeroes",
                Text     = "0",
            };
            StyleColumn(zeroColumn);
            Add(zeroColumn);

            var plusColumn = new IntColumn
            {
                Key      = "Pluses",
                Text     = "+1",
            };
            StyleColumn(plusColumn);
            Add(plusColumn);

            var countColumn = new IntColumn
            {
                Key      = "Count",
                Resource = "grid.count",
            };
            StyleColumn(countColumn);
            Add(countColumn);

            var averageColumn = new FloatColumn
            {
                Key      = "Average",
                Resource = "grid.average",
            };
            StyleColumn(averageColumn);
            Add(averageColumn);
        }
    }

    // ------------------------------------------------ 
    // Group View
    // ------------------------------------------------
    public class PluginRatingPlusMinusGroup : PluginGroup
    {
        float count;
        float total;
        float average;

        DXLabel countHeader;
        DXLabel averageHeader;

        DXLabel countLbl;
        DXLabel averageLbl;

        protected override void InitLogic()
        {
            base.InitLogic();

            count   = 0;
            total   = 0;
            average = 0;

            // Same bookkeeping as the range group, but listens for the plus/minus view's message
            // name.
            MessagingCenter.Subscribe<PluginRatingPlusMinusView, Stat>(this, "PluginRatingPlusMinus", (sender, stat) =>
            {
                if (StatForGroup(stat))
                {
                    var isUndo = stat.IsUndo;
                    var value = (float)stat.Value;

                    count += isUndo ? -1 : 1;
                    total += isUndo ? -value : value;

                    UpdateValues();
                }
            });
        }

        protected override void InitUI()
        {
            base.InitUI();

            countHeader = new DXLabel { Text = DXString.Get("record.metric.count") };
            StyleHeader(countHeader);
            AddFixedColumn(ColumnWd);
            Add(countHeader, 1, 0);

            averageHeader = new DXLabel { Text = DXString.Get("record.metric.avg") };
            StyleHeader(averageHeader);
            AddFixedColumn(ColumnWd);
            Add(averageHeader, 2, 0);

            countLbl = new DXLabel { };
            StyleValue(countLbl);
            Add(countLbl, 1, 1);

            averageLbl = new DXLabel { };
            StyleValue(averageLbl);
            Add(averageLbl, 2, 1);

            UpdateValues();
        }

        void UpdateValues()
        {
            average = count > 0 ? total / count : 0;

            countLbl.Text = $"{count}";
            // Formats the average with FloatColumn's helper instead of the settings format used by
            // the range group.
            averageLbl.Text = count > 0 ? FloatColumn.ToString(average) : emptyStr;
        }
    }

    // ------------------------------------------------ 
    // Entry View
    // ------------------------------------------------
    public class PluginRatingPlusMinusEntry : PluginEntry
    {
        /// <summary>
        /// This rating has no settings, so it adds no controls, always passes validation and saves
        /// nothing.
        /// </summary>
        public override void AddControls(DXForm form, Metric metric)
        {
        }

        public override bool IsValid(DXForm form)
        {
            return true;
        }

        public override void Save(DXForm form, Metric metric)
        {
        }
    }

    // ------------------------------------------------ 
    // Record View
    // ------------------------------------------------ 
    public class PluginRatingPlusMinusView : PluginView
    {
        /// <summary>
        /// Colors for the three buttons, matched by column index: negative, neutral, positive.
        /// </summary>
        readonly Color[] ColorRange = new Color[3] { DXStyle.Negative, DXStyle.Dark3, DXStyle.Positive };

        float count;
        float total;
        float average;

        DXLabel countLbl;
        DXLabel avgLbl;
        string countStr;
        string avgStr;

        protected override void InitLogic()
        {
            base.InitLogic();

            count = 0;
            total = 0;
            average = 0;
        }

        /// <summary>
        /// Same flow as the range view's RecordStat. The difference is that positive values get a
        /// leading "+" in the action, so +1 is stored as "+1".
        /// </summary>
        protected override async void RecordStat(Stat stat, float? value)
        {
            base.RecordStat(stat, value);

            count++;

            var action = value > 0 ? $"+{value}" : $"{value}";

            if (stat == null)
                stat = await CreateStat(new Stat { Action = action, Value = value, Count = count, Total = total, Average = average });
            total += (float)value;

            RecordUndo.Instance.Push(stat);
            UpdateValues();

            MessagingCenter.Send(this, "PluginRatingPlusMinus", stat);
        }

        /// <summary>
        /// Reverses one earlier stat of this group, player and metric, then re-broadcasts it with
        /// IsUndo set for the group view.
        /// </summary>
        protected override void HandleUndo(Stat stat)
        {
            if (StatForView(stat))
            {
                count--;
                total -= (float)stat.Value;
                UpdateValues();

                stat.IsUndo = true;
                MessagingCenter.Send(this, "PluginRatingPlusMinus", stat);
            }
        }

        protected override void InitUI()
        {
            base.InitUI();

            countStr = DXString.Get("record.metric.count");
            avgStr   = DXString.Get("record.metric.avg");

            row1.AddAutoColumn();
            row1.AddAutoColumn();

            countLbl = new DXLabel { };
            StyleHeader(countLbl);
            row1.Add(countLbl, 2, 0);

            avgLbl = new DXLabel { };
            StyleHeader(avgLbl);
            row1.Add(avgLbl, 3, 0);

            row2.ColumnSpacing = 6;

            // The call order sets the column order and so each button's color: -1 first, then 0,
            // then +1.
            CreateButton(-1);
            CreateButton(0);
            CreateButton(1);

            UpdateValues();
        }

        /// <summary>
        /// Reads the next free column index before adding the column. This relies on row2 having no
        /// columns before the first call, so the index also selects the color in ColorRange.
        /// </summary>
        void CreateButton(float value)
        {
            var column = row2.ColumnCount;

            row2.AddFixedColumn(40);

            var text = value > 0 ? $"+{value}" : $"{value}";

            var button = new DXButton
            {
                Data          = value,
                Text          = text,
                CustomColor   = ColorRange[column],
                Type          = DXButton.ButtonType.Custom,
                TapMode       = DXButton.ButtonTapMode.OnDown,
                CustomTapped  = OnValueTapped,
            };

            StyleButton(button);
            row2.Add(button, column, 0);
        }

        void UpdateValues()
        {
            average = count > 0 ? total / count : 0;
            var avgValue = count > 0 ? FloatColumn.ToString(average) : emptyStr;

            countLbl.Text = $"{countStr} {count}";
            avgLbl.Text = $"{avgStr} {avgValue}";
        }

        void OnValueTapped(DXButton button)
        {
            var value = (float)button.Data;
            RecordStat(null, value);
        }
    }

    // ------------------------------------------------ 
    // Data
    // ------------------------------------------------
    public class PluginRatingPlusMinusData : PluginData
    {
        /// <summary>
        /// Sign counts, plus the count, total and average, for one plus/minus grid row.
        /// </summary>
        public float Minuses  { get; set; }
        public float Zeroes   { get; set; }
        public float Pluses   { get; set; }
        public float Count    { get; set; }
        public float Total    { get; set; }
        public float Average  { get; set; }
    }
}
