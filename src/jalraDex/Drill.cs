/*
 * Model for a drill stored in the "Drills" collection. Only plain fields such as name, duration in
 * minutes, group count and metric ids are saved. The Season and Metric objects are rebuilt from
 * those ids by Populate or SaveMetrics. Equality and hashing use UniqueId, so any two instances
 * with the same id match. BuildData walks every event's activities in the season and lets each
 * activity that uses this drill add to a shared AnalyzeData.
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
    public class Drill : DXImageModel
    {
        public const string CollectionKey = "Drills";
        /// <summary>
        /// Ten-minute default, as a TimeSpan. The stored Duration is a whole number of minutes.
        /// </summary>
        public static readonly TimeSpan DefaultDuration = TimeSpan.FromMinutes(10);

        // Saved data
        public string Category { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Drives IsMultiGroup: only a count of 2 or more counts as multi-group.
        /// </summary>
        public int GroupCount { get; set; }
        /// <summary>
        /// Minutes. DurationTime turns, for example, 15 into a TimeSpan of 15 minutes.
        /// </summary>
        public int Duration { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Persisted ids that must stay in step with the ignored Metrics list. AddMetric and
        /// ClearMetrics change both together.
        /// </summary>
        public List<string> MetricIds { get; set; }
        public string SeasonId { get; set; }

        // Derived data
        [Ignored]
        public bool IsMultiGroup => GroupCount > 1;
        [Ignored]
        public int MetricCount => Metrics.Count;
        [Ignored]
        public TimeSpan DurationTime => TimeSpan.FromMinutes(Duration);
        [Ignored]
        public string CategoryName => Sports.GetCategory(Season, Category);
        [Ignored]
        public List<Metric> Metrics { get; set; }
        [Ignored]
        public Season Season { get; set; }
        [Ignored]
        public override string ObjectName => Name;

        // ---------------------------------------------------------------

        public Drill()
        {
            BaseCollectionKey = CollectionKey;
            MetricIds = new List<string>();
            Metrics = new List<Metric>();
        }

        public override bool Equals(object obj)
        {
            Drill value = obj as Drill;
            // Compares by UniqueId only, which HasMetric-style lookups and BuildData rely on.
            return value != null && value.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        public bool HasMetric(Metric value)
        {
            foreach (Metric item in Metrics)
            {
                if (item.Equals(value))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the whole metric set: both lists are cleared, then each key is resolved through
        /// Season.GetMetric. Season must already be set.
        /// </summary>
        public void SaveMetrics(List<string> keys)
        {
            ClearMetrics();
            foreach (string key in keys)
            {
                Metric metric = Season.GetMetric(key);
                AddMetric(metric);
            }
        }

        private void ClearMetrics()
        {
            MetricIds.Clear();
            Metrics.Clear();
        }

        private void AddMetric(Metric metric)
        {
            MetricIds.Add(metric.UniqueId);
            Metrics.Add(metric);
        }

        /// <summary>
        /// Sets Season and appends one resolved metric per stored id to Metrics.
        /// </summary>
        public void Populate(Season season)
        {
            Season = season;
            foreach(string key in MetricIds)
            {
                Metric metric = Season.GetMetric(key);
                Metrics.Add(metric);
            }
        }

        /// <summary>
        /// Fills the caller's AnalyzeData in place and returns that same object. Activities are
        /// awaited one at a time.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Event evt in Season.Events)
            {
                foreach (Activity act in evt.Activities)
                {
                    if (Equals(act.Drill))
                    {
                        await act.BuildData(data);
                    }
                }
            }

            return data;
        }

        public static bool CanCreate(Season season)
        {
            // Admins may always create a drill; other users only in a season that is not a sample.
            return Shell.CurrentUser.IsAdmin ? true : !season.IsSample;
        }

        public override async Task Delete(bool remove = false)
        {
            if (remove)
            {
                // With remove true, the drill also leaves Season.Drills, which needs Season to be
                // set.
                Season.Drills.Remove(this);
            }
            await base.Delete();
        }
    }
}
