/*
 * Holds one season of a team and, once populated, all of its dependent records: events, roster,
 * drills, metrics, groups, coaches, statisticians and venues, each read from its own collection by
 * SeasonId. Populate loads these lists and then hands the season back to each child, after which
 * the lookup helpers, the home-page pickers and BuildData work against memory. Team must be set
 * before metrics load, because Sport, and through it the built-in metrics, comes from the team.
 * Delete releases the season's purchase and deletes each child held in the lists before deleting
 * the season itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Plugin.CloudFirestore.Attributes;
using Xamarin.Forms;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class Season : DXImageModel
    {
        public const string CollectionKey = "Seasons";

        #region Data

        public DateTimeOffset StartDate { get; set; }

        public DateTimeOffset EndDate { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Result { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Null until UpdateConsumed runs; IsConsumed treats null as not consumed.
        /// </summary>
        public bool? Consumed { get; set; }

        public string PurchaseId { get; set; }

#pragma warning disable CS0108
        public string TeamId { get; set; }
#pragma warning restore CS0108

        [Ignored] public Organization Organization { get { return Team.Organization; } }

        [Ignored] public Color Color { get { return Team.Color; } }

        [Ignored] public bool IsSample { get { return Team.IsSample; } }

        /// <summary>
        /// Set only at the end of a full Populate pass; it stays false if a read throws partway, so
        /// the next Populate loads again.
        /// </summary>
        [Ignored] public bool IsPopulated { get; private set; }

        [Ignored] public bool IsConsumed { get { return Consumed != null && Consumed == true; } }

        [Ignored] public List<Event> Events { get; private set; }

        [Ignored] public List<Player> Players { get; private set; }

        [Ignored] public List<Practice> Practices { get; private set; }

        [Ignored] public List<Drill> Drills { get; private set; }

        [Ignored] public List<Metric> Metrics { get; private set; }

        [Ignored] public List<Group> Groups { get; private set; }

        [Ignored] public List<Coach> Coaches { get; private set; }

        [Ignored] public List<Statistician> Statisticians { get; private set; }

        [Ignored] public List<Venue> Venues { get; private set; }

        /// <summary>
        /// Each of these list views builds a new List&lt;DXModel&gt; on every access, so adding to
        /// the returned list does not change the typed list behind it.
        /// </summary>
        [Ignored] public List<DXModel> DrillList { get { return Drills.Cast<DXModel>().ToList(); } }

        [Ignored] public List<DXModel> MetricList { get { return Metrics.Cast<DXModel>().ToList(); } }

        [Ignored] public List<DXModel> GroupList { get { return Groups.Cast<DXModel>().ToList(); } }

        [Ignored] public List<DXModel> CoachList { get { return Coaches.Cast<DXModel>().ToList(); } }

        [Ignored] public List<DXModel> StatisticianList { get { return Statisticians.Cast<DXModel>().ToList(); } }

        [Ignored] public List<DXModel> VenueList { get { return Venues.Cast<DXModel>().ToList(); } }

        [Ignored] public string Sport { get { return Team.Sport; } }

        [Ignored] public Team Team { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// All lists start empty, so lookups and counts made before Populate return nothing instead
        /// of failing on null.
        /// </summary>
        public Season()
        {
            BaseCollectionKey = CollectionKey;

            Events = new List<Event>();
            Players = new List<Player>();
            Practices = new List<Practice>();
            Drills = new List<Drill>();
            Metrics = new List<Metric>();
            Groups = new List<Group>();
            Coaches = new List<Coach>();
            Statisticians = new List<Statistician>();
            Venues = new List<Venue>();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Season season))
                return false;

            return season.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a display name from the two dates. With showSeason, only the start month and
        /// start year are used: months 11, 12 and 1 give winter, 2 to 4 spring, 5 to 7 summer, and
        /// 8 to 10 fall. For example, a start in month 1 yields the winter string followed by the
        /// start year. Without showSeason, equal years give a single year, and different years give
        /// both years joined by a hyphen.
        /// </summary>
        public static string BuildName(DateTimeOffset start, DateTimeOffset end, bool showSeason)
        {
            string name1, name2;

            int year1 = start.Year;
            name1 = $"{year1}";
            int year2 = end.Year;
            name2 = $"{year2}";

            if (showSeason)
            {
                string season = null;
                string seasonYear = $"{name1}";

                switch (start.Month)
                {
                    case 1:
                    case 11:
                    case 12:
                        season = DXString.Get("season.winter");
                        break;
                    case 2:
                    case 3:
                    case 4:
                        season = DXString.Get("season.spring");
                        break;
                    case 5:
                    case 6:
                    case 7:
                        season = DXString.Get("season.summer");
                        break;
                    case 8:
                    case 9:
                    case 10:
                        season = DXString.Get("season.fall");
                        break;
                }

                return $"{season} {seasonYear}";
            }

            if (name1 == name2)
                return name1;

            return $"{name1}-{name2}";
        }

        /// <summary>
        /// Returns the first drill that contains the metric, or null when none does.
        /// </summary>
        public Drill FindDrill(Metric metric)
        {
            foreach (Drill drill in Drills)
            {
                if (drill.HasMetric(metric))
                    return drill;
            }

            return null;
        }

        /// <summary>
        /// Searches events in list order and returns the first activity found for the drill, or
        /// null.
        /// </summary>
        public Activity FindActivity(Drill drill)
        {
            foreach (Event ev in Events)
            {
                Activity activity = ev.GetActivity(drill);
                if (activity != null)
                    return activity;
            }

            return null;
        }

        /// <summary>
        /// Checks if the specified player exists
        /// </summary>
        /// <param name="uniqueId">The player unique id</param>
        public bool HasPlayer(string uniqueId)
        {
            foreach (Player player in Players)
            {
                if (player.Equals(uniqueId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tries to find a player in the root season via roster id or unique id
        /// </summary>
        public Player GetRootPlayer(string key)
        {
            // A match on RootId wins; UniqueId is tried only when no player has that RootId.
            Player root = Players.Find(p => p.RootId == key);
            if (root == null)
                root = Players.Find(p => p.UniqueId == key);

            return root;
        }

        /// <summary>
        /// Unsorted returns the live Players list itself; sorted returns a new list ordered by last
        /// name.
        /// </summary>
        public List<Player> GetPlayers(bool sorted = true)
        {
            if (!sorted)
                return Players;

            return Players.OrderBy(p => p.LastName).ToList();
        }

        /// <summary>
        /// Returns exactly count entries for the home page. The roster is copied first, so
        /// shuffling never reorders Players. Players with a photo are taken in order until count is
        /// reached, and the rest is padded with null. With count 5 and three photo players, the
        /// result is those three followed by two nulls.
        /// </summary>
        public List<Player> GetHomePlayers(int count, bool shuffle)
        {
            List<Player> source = new List<Player>(Players);
            List<Player> players = new List<Player>(count);

            if (shuffle)
                DXUtils.Shuffle(source);

            foreach (Player player in source)
            {
                if (player.HasPhoto && players.Count < count)
                    players.Add(player);
            }

            int remaining = count - players.Count;
            for (int i = 0; i < remaining; i++)
                players.Add(null);

            return players;
        }

        public Coach GetHomeCoach()
        {
            // Returns the first coach whose Type is the head key, or null if there is none.
            foreach (Coach coach in Coaches)
            {
                if (coach.IsHead)
                    return coach;
            }

            return null;
        }

        /// <summary>
        /// Returns the last statistician in the list, or null when the list is empty.
        /// </summary>
        public Statistician GetHomeStatistician()
        {
            int count = Statisticians.Count;
            return count > 0 ? Statisticians[count - 1] : null;
        }

        /// <summary>
        /// Returns the first venue, or null when there are none.
        /// </summary>
        public Venue GetHomeVenue()
        {
            return Venues.Count > 0 ? Venues[0] : null;
        }

        /// <summary>
        /// Loads once, shallow; later calls do nothing while IsPopulated is true.
        /// </summary>
        public async Task Populate() { await Populate(false, false); }

        /// <summary>
        /// Reloads everything, including the roster, and passes deep to each event.
        /// </summary>
        public async Task PopulateDeep() { await Populate(true, true); }

        /// <summary>
        /// Populate dependent objects
        /// </summary>
        /// <param name="force">Enable when roster changes</param>
        public async Task Populate(bool force, bool deep)
        {
            // Every list is assigned before any child's Populate runs, so each child receives a
            // season whose lists are all loaded. With force the roster is reread; without it, an
            // already loaded roster is kept.
            if (!IsPopulated || force)
            {
                await PopulateRoster(force);
                // Metrics are reread on each pass, even when the roster is kept.
                await PopulateMetrics();

                Events = await this.ReadChildren<Event>("Events", "SeasonId");
                Drills = await this.ReadChildren<Drill>("Drills", "SeasonId");
                Groups = await this.ReadChildren<Group>("Groups", "SeasonId");
                Coaches = await this.ReadChildren<Coach>("Coaches", "SeasonId");
                Statisticians = await this.ReadChildren<Statistician>("Statisticians", "SeasonId");
                Venues = await this.ReadChildren<Venue>("Venues", "SeasonId");

                // Events receive the deep flag; the other children only get their Season
                // reference.
                foreach (Event ev in Events)
                    await ev.Populate(this, deep);

                foreach (Player player in Players)
                    player.Populate(this);

                foreach (Drill drill in Drills)
                    drill.Populate(this);

                foreach (Metric metric in Metrics)
                    metric.Populate(this);

                foreach (Group group in Groups)
                    group.Populate(this);

                foreach (Coach coach in Coaches)
                    coach.Populate(this);

                foreach (Statistician statistician in Statisticians)
                    statistician.Populate(this);

                foreach (Venue venue in Venues)
                    venue.Populate(this);

                IsPopulated = true;
            }
        }

        public async Task PopulateRoster(bool force = false)
        {
            // Reads the roster only when it is empty or when force is set.
            if (Players.Count == 0 || force)
                Players = await this.ReadChildren<Player>("Players", "SeasonId");
        }

        public async Task PopulateMetrics()
        {
            // Replaces the list with the season's stored metrics, then appends the metrics that
            // Sports provides for the team's sport.
            Metrics = await this.ReadChildren<Metric>("Metrics", "SeasonId");
            Metrics.AddRange(Sports.GetMetrics(Sport));
        }

        public List<Metric> GetMetrics(bool sorted = false)
        {
            List<Metric> metrics = Metrics;
            if (sorted)
            {
                // Sorted order puts metrics with IsInternal false before those with true, then
                // orders by category and name; unsorted returns the live list.
                metrics = Metrics.OrderBy(m => m.IsInternal)
                    .ThenBy(m => m.Category)
                    .ThenBy(m => m.Name)
                    .ToList();
            }

            return metrics;
        }

        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            // Loads the season if it is not loaded yet, then lets each event add its figures to
            // the same data object, which is returned.
            await Populate();

            foreach (Event ev in Events)
                await ev.BuildData(data);

            return data;
        }

        /// <summary>
        /// Admins may always add seasons; other users only on non-sample teams.
        /// </summary>
        public static bool CanCreate(Team team)
        {
            return (Shell.CurrentUser.IsAdmin || !team.IsSample);
        }

        public Player GetPlayer(string uniqueId)
        {
            // Each id lookup returns null for a null id, and otherwise the first item whose
            // UniqueId matches, or null.
            return uniqueId != null ? Players.Find(p => p.UniqueId == uniqueId) : null;
        }

        public Drill GetDrill(string uniqueId)
        {
            return uniqueId != null ? Drills.Find(d => d.UniqueId == uniqueId) : null;
        }

        public Metric GetMetric(string uniqueId)
        {
            return uniqueId != null ? Metrics.Find(m => m.UniqueId == uniqueId) : null;
        }

        public Group GetGroup(string uniqueId)
        {
            return uniqueId != null ? Groups.Find(g => g.UniqueId == uniqueId) : null;
        }

        public Coach GetCoach(string uniqueId)
        {
            return uniqueId != null ? Coaches.Find(c => c.UniqueId == uniqueId) : null;
        }

        public Statistician GetStatistician(string uniqueId)
        {
            return uniqueId != null ? Statisticians.Find(s => s.UniqueId == uniqueId) : null;
        }

        public Venue GetVenue(string uniqueId)
        {
            return uniqueId != null ? Venues.Find(v => v.UniqueId == uniqueId) : null;
        }

        public Player GetPlayerByName(string name)
        {
            // Name lookups compare the whole full name (first and last name separated by one
            // space), ignoring case under the current culture.
            return Players.Find(p => p.FullName.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }

        public Statistician GetStatisticianByName(string name)
        {
            return Statisticians.Find(p => p.FullName.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }

        public Venue GetVenueByName(string name)
        {
            return Venues.Find(p => p.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }
        #endregion

        #region CRUD

        public static async Task<Season> Read(string uniqueId)
        {
            return await Read<Season>(CollectionKey, uniqueId);
        }

        public async Task UpdateConsumed()
        {
            // Only a season never marked writes anything: Consumed becomes true and only that
            // field is updated. A season whose Consumed is already set, true or false, is left as
            // it is.
            if (Consumed == null)
            {
                Consumed = true;
                await Update("Consumed");
            }
        }

        public async Task UpdatePurchase(string purchaseId)
        {
            PurchaseId = purchaseId;
            // Writes only the PurchaseId field.
            await Update("PurchaseId");
        }

        public async override Task Delete(bool remove = false)
        {
            // The purchase slot is released first, then each child held in the lists is deleted
            // one at a time, so children never loaded into these lists are not touched here.
            await PurchaseEngine.Deallocate(this);

            // delete child objects
            foreach (Event ev in Events)
                await ev.Delete();

            foreach (Player player in Players)
                await player.Delete();

            foreach (Practice practice in Practices)
                await practice.Delete();

            foreach (Drill drill in Drills)
                await drill.Delete();

            foreach (Metric metric in Metrics)
                await metric.Delete();

            foreach (Group group in Groups)
                await group.Delete();

            foreach (Coach coach in Coaches)
                await coach.Delete();

            foreach (Statistician statistician in Statisticians)
                await statistician.Delete();

            foreach (Venue venue in Venues)
                await venue.Delete();

            // With remove, the season also leaves the team's in-memory list, matched by UniqueId.
            if (remove)
                Team.Seasons.Remove(this);

            await base.Delete();
        }

        #endregion
    }
}
