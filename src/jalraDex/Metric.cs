/*
 * Model for a metric, stored in the "Metrics" collection, that holds its value range, step, units
 * and labels. It derives display text, plugin names and colors from these. Type and Template
 * together choose the plugin names and the color tag. Category and icon color need Season set by
 * Populate. Equality uses UniqueId. BuildData loads each activity's stats in the season and
 * gathers those recorded for this metric. On Android a tap command is created that passes the
 * tapped metric to AndroidTapped.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using TorvoVik;
using TorvoVik.UI.Form;
using TorvoVik.UI.Card;
using TorvoVik.UI.Form.Control;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using TorvoVik.UI;
using Xamarin.Forms;
using Plugin.CloudFirestore.Attributes;

namespace jalraDex
{
    public class Metric : DXImageModel
    {
        public const string CollectionKey = "Metrics";

        public const string UnitsShort = "short";
        public const string UnitsLong = "long";

        /// <summary>
        /// Icon color for internal metrics, used instead of the season color.
        /// </summary>
        public static readonly Color InternalColor = DXStyle.Dark4;

        /// <summary>
        /// Keys are "Type.Template", as built in CreateColor. Several tags share one color.
        /// </summary>
        public static readonly Dictionary<string, Color> TagColors = new Dictionary<string, Color>()
        {
            { "count.add", Color.FromHex("#6A1B9A") },
            { "count.addSub", Color.FromHex("#6A1B9A") },
            { "measure.length", Color.FromHex("#00BFA5") },
            { "measure.height", Color.FromHex("#00BFA5") },
            { "measure.weight", Color.FromHex("#00BFA5") },
            { "measure.speed", Color.FromHex("#00BFA5") },
            { "measure.distance", Color.FromHex("#00BFA5") },
            { "percent.error", Color.FromHex("#5A66BD") },
            { "percent.success", Color.FromHex("#FE2C54") },
            { "percent.convert", Color.FromHex("#00BFA5") },
            { "percent.efficiency", Color.FromHex("#39BFD8") },
            { "point.add", Color.FromHex("#6A1B9A") },
            { "point.addSub", Color.FromHex("#2196F3") },
            { "rating.plusMinus", Color.FromHex("#FF9800") },
            { "rating.range", Color.FromHex("#CA268C") },
            { "time.stopwatch", Color.FromHex("#8E24AA") },
        };

        // Saved data
        public bool IsInternal { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Template { get; set; }
        /// <summary>
        /// Null means no custom color, and Color then falls back to DXStyle.Action.
        /// </summary>
        public uint? ColorValue { get; set; }
        public float? StartValue { get; set; }
        public float? MinValue { get; set; }
        public float? MaxValue { get; set; }
        public float? Step { get; set; }
        public string Units { get; set; }
        public string Label1 { get; set; }
        public string Label2 { get; set; }
        public bool HasReset { get; set; }
        public string SeasonId { get; set; }

        // Derived data
        [Ignored]
        public int ValueRange => (int)((MaxValue - MinValue) + 1 ?? 0);
        [Ignored]
        public string NumberFormat => IsIntegerValue ? "N0" : "N2";
        [Ignored]
        public bool IsShortUnits => Units == UnitsShort;
        [Ignored]
        public bool IsIntegerValue => Step == (int)Step;
        [Ignored]
        public Color Color
        {
            // The stored value is a packed uint, and the setter converts back through
            // DXUtils.ColorToUint.
            get => ColorValue != null ? Color.FromUint((uint)ColorValue) : DXStyle.Action;
            set => ColorValue = DXUtils.ColorToUint(value);
        }
        [Ignored]
        public Color IconColor
        {
            get => IsInternal ? InternalColor : Season.Color;
        }
        [Ignored]
        public string CategoryName => Sports.GetCategory(Season, Category);
        [Ignored]
        public string CategoryUpper => CategoryName?.ToUpper();
        /// <summary>
        /// Joined with a hyphen and a space, e.g. CategoryName "A" and Name "B" give "A- B".
        /// </summary>
        [Ignored]
        public string FullName => CategoryName + "- " + Name;
        [Ignored]
        public override string ObjectName => Name;
        [Ignored]
        public string PluginName => "Plugin" + DXUtils.ToFirstUpper(Type) + DXUtils.ToFirstUpper(Template);
        /// <summary>
        /// For Type "count" and Template "add" this yields "plugin.count.add".
        /// </summary>
        [Ignored]
        public string PluginKey => "plugin." + Type + "." + Template;
        [Ignored]
        public string PluginView => PluginName + "View";
        [Ignored]
        public string PluginLabel => Plugin.GetLabel(this);
        /// <summary>
        /// Write-only: assigning a key fills Name, ShortName and Description from Sports lookups.
        /// </summary>
        [Ignored]
        public string ResourceKey { set => SetResourceKey(value); }
        [Ignored]
        public string IconKey => "plugin_" + Type;
        [Ignored]
        public Action<object> AndroidTapped { get; set; }
        [Ignored]
        public Command<object> AndroidTapCommand { get; set; }
        [Ignored]
        public Season Season { get; set; }

        // ---------------------------------------------------------------

        public Metric()
        {
            BaseCollectionKey = CollectionKey;

            if (DXDevice.IsAndroid)
            {
                // The command exists only on Android, so AndroidTapCommand stays null elsewhere.
                AndroidTapCommand = new Command<object>(OnAndroidTapped);
            }
        }

        public override bool Equals(object obj)
        {
            Metric value = obj as Metric;
            return value != null && value.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        public void CreateColor()
        {
            string tag = Type + "." + Template;
            // Looks up the "Type.Template" pair. A pair missing from TagColors makes the indexer
            // throw KeyNotFoundException.
            Color = TagColors[tag];
        }

        public string GetUnitsKey(string baseKey, bool abbrev = false)
        {
            // Any Units value other than "short", including null, is treated as long.
            string units = (Units == UnitsShort) ? UnitsShort : UnitsLong;
            string apad = abbrev ? "abbrev." : string.Empty;
            // E.g. baseKey "length", short units, abbrev true gives
            // "units.length.short.abbrev.us".
            return "units." + baseKey + "." + units + "." + apad + "us";
        }

        private void SetResourceKey(string key)
        {
            Name = Sports.GetMetricField(key, "name");
            ShortName = Sports.GetMetricField(key, "sname");
            Description = Sports.GetMetricField(key, "desc");
        }

        public async Task<AnalyzeData> BuildData(Season season, AnalyzeData data)
        {
            // The metric is added once; players and stats are then added once per matching stat.
            data.Metrics.Add(this);

            foreach (Event evt in season.Events)
            {
                foreach (Activity activity in evt.Activities)
                {
                    // Stats are loaded for every activity before they are scanned, and each load
                    // is awaited in sequence.
                    await activity.PopulateStats();
                    foreach (Stat stat in activity.Stats)
                    {
                        if (Equals(stat.Metric))
                        {
                            data.Players.Add(stat.Player);
                            data.Stats.Add(stat);
                        }
                    }
                }
            }

            return data;
        }

        public static bool CanCreate(Season season)
        {
            // Admins may always create; other users only outside sample seasons.
            return Shell.CurrentUser.IsAdmin ? true : !season.IsSample;
        }

        public void Populate(Season season)
        {
            Season = season;
        }

        public override async Task Delete(bool remove = false)
        {
            if (remove)
            {
                // Removal from Season.Metrics needs Season set by Populate.
                Season.Metrics.Remove(this);
            }
            await base.Delete();
        }

        private void OnAndroidTapped(object sender)
        {
            // The command argument is expected to be tap event args whose Sender is a gesture
            // Grid; its BindingContext is the tapped metric.
            Metric metric = ((sender as MR.Gestures.TapEventArgs).Sender as MR.Gestures.Grid).BindingContext as Metric;
            AndroidTapped?.Invoke(metric);
        }
    }
}
