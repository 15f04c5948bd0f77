/*
 * Models one block of an event, such as a drill, warm-up or meeting, along with its groups and its
 * recorded stats. Planned times are minute offsets from the event's planned start, and actual
 * times are minute offsets from the event's actual start, so most time properties need Populate to
 * have set Event first. Start stamps the actual start, builds one group per drill group, fills the
 * groups according to AssignType and commits all of it in one batch. Stop stamps the duration and
 * then caches the stats. PopulateStats reads either the store or the stat cache, depending on the
 * lifecycle state taken from the two nullable actual fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using Xamarin.Forms;

namespace jalraDex
{
    public class Activity : DXImageModel
    {
        #region Constants

        public const string CollectionKey = "Activities";
        public const int MaxGroups = 4;

        public const string DrillKey = "drill";
        public const string WarmupKey = "warmup";
        public const string StretchKey = "stretch";
        public const string MeetingKey = "meeting";
        public const string ScrimmageKey = "scrimmage";

        public const string BlankKey = "blank";
        public const string RandomKey = "random";
        public const string RosterKey = "roster";
        public const string GroupKey = "group";
        public const string PreviousKey = "previous";

        /// <summary>
        /// GetColor indexes this array by the position of Type in the "activity.type" lookup, so
        /// that lookup and this array must keep the same length and order.
        /// </summary>
        public static readonly Color[] ActivityColors = new[]
        {
            Color.FromHex("#2196F3"),
            Color.FromHex("#8E24AA"),
            Color.FromHex("#00BFA5"),
            Color.FromHex("#39BFD8"),
            Color.FromHex("#CA268C")
        };

        #endregion

        #region Properties
        /// <summary>
        /// One of the keys such as DrillKey; it drives TypeName, Color and IsDrill.
        /// </summary>
        public string Type { get; set; }

        // When scheduled to start
        public int StartOffset { get; set; }

        // How long is it scheduled to last
        public int Duration { get; set; }

        // The sum of time spent paused
        public int? PausedTime { get; set; }

        // When it actually started
        public int? ActualStartOffset { get; set; }

        // How long it actually lasted
        public int? ActualDuration { get; set; }

        // How to assign players to the groups
        public string AssignType { get; set; }

        // Any notes about the activity
        public string Notes { get; set; }

        [Ignored]
        public string TypeName => DXString.GetLookupValue("activity.type", Type);

        [Ignored]
        public string AssignTypeName => DXString.GetLookupValue("activity.assign", AssignType);

        /// <summary>
        /// A linked drill's name wins over the type name, so a drill activity shows its drill's own
        /// title while a warm-up shows the localized type name.
        /// </summary>
        [Ignored]
        public string Name
        {
            get
            {
                if (Drill != null)
                {
                    return Drill.Name;
                }

                return TypeName;
            }
        }

        [Ignored]
        public Color Color => GetColor();
        #endregion
        #region FKs
        // The Drill FK
        public string DrillId { get; set; }

        // List of group template ids
        public List<string> GroupTemplateIds { get; set; }

        // List of groups
        public List<Group> Groups { get; set; }
        #endregion
        #region Child FK
        // The Event FK
        public string EventId { get; set; }
        #endregion

        #region FK Objects
        [Ignored]
        public Drill Drill { get; set; }
        #endregion
        #region Child FK Objects
        /// <summary>
        /// This is the whole season roster, not the members of this activity's groups; it needs
        /// Event and its Season to be set.
        /// </summary>
        [Ignored]
        public List<Player> Players => Event.Season.Players;

        [Ignored]
        public bool IsDrill => Type == DrillKey;

        /// <summary>
        /// Lifecycle state comes only from the actual fields: no ActualStartOffset means new, an
        /// ActualDuration means ended, and anything in between is in progress.
        /// </summary>
        [Ignored]
        public bool IsNew => !ActualStartOffset.HasValue;

        [Ignored]
        public bool IsEnded => ActualDuration.HasValue;

        [Ignored]
        public bool IsInProgress => !IsNew && !IsEnded;

        /// <summary>
        /// Zero when no drill is linked, which makes the group loops in AssignGroup and
        /// AssignPrevious do nothing.
        /// </summary>
        [Ignored]
        public int GroupCount => Drill?.GroupCount ?? 0;

        /// <summary>
        /// Planned times: with an event planned for 18:00, StartOffset 20 and Duration 15 give
        /// 18:20 to 18:35.
        /// </summary>
        [Ignored]
        public DateTimeOffset StartTime => Event.StartTime.Add(TimeSpan.FromMinutes(StartOffset));

        [Ignored]
        public DateTimeOffset EndTime => StartTime.Add(TimeSpan.FromMinutes(Duration));

        [Ignored]
        public DateTime LocalStartTime => StartTime.LocalDateTime;

        [Ignored]
        public DateTime LocalEndTime => EndTime.LocalDateTime;

        /// <summary>
        /// Needs both the event's ActualStartTime and this ActualStartOffset, since both nullable
        /// values are read with Value; ActualEndTime also needs ActualDuration.
        /// </summary>
        [Ignored]
        public DateTimeOffset ActualStartTime => Event.ActualStartTime.Value.Add(TimeSpan.FromMinutes(ActualStartOffset.Value));

        [Ignored]
        public DateTimeOffset ActualEndTime => ActualStartTime.Add(TimeSpan.FromMinutes(ActualDuration.Value));

        [Ignored]
        public string DurationLabel => DXUtils.FromDuration(TimeSpan.FromMinutes(Duration), false);


        [Ignored]
        public List<Stat> Stats { get; set; }
        #endregion

        #region FK Objects
        [Ignored]
        public Event Event { get; set; }
        #endregion

        #region Constructors

        public Activity()
        {
            BaseCollectionKey = CollectionKey;
            GroupTemplateIds = new List<string>();
            Groups = new List<Group>();
            Stats = new List<Stat>();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Identity is the UniqueId alone, matching GetHashCode, so two separately loaded instances
        /// of the same stored activity compare equal; Event.GetPrevActivity matches activities this
        /// way.
        /// </summary>
        public override bool Equals(object obj)
        {
            var activity = obj as Activity;

            return activity != null && activity.UniqueId.Equals(UniqueId);
        }

        /// <summary>
        /// Event.GetActivity uses this to find the activity for a drill; it is false when no drill
        /// is linked.
        /// </summary>
        public bool Equals(Drill drill)
        {
            return Drill != null && Drill.Equals(drill);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        /// <summary>
        /// The lookup returns a nullable position, which is read with Value and used directly as
        /// the index into ActivityColors.
        /// </summary>
        public Color GetColor()
        {
            int index = DXString.GetLookupIndex("activity.type", Type).Value;

            return ActivityColors[index];
        }

        /// <summary>
        /// Returns the last stat in the list, or null when the list is empty.
        /// </summary>
        public Stat GetLastStat()
        {
            int num = Stats.Count;

            if (num > 0)
            {
                return Stats[num - 1];
            }

            return null;
        }

        /// <summary>
        /// Unsorted returns the roster list itself; sorted returns a new list ordered by last name.
        /// </summary>
        public List<Player> GetPlayers(bool sorted = false)
        {
            if (!sorted)
            {
                return Players;
            }

            return Players.OrderBy(p => p.LastName).ToList();
        }
        #endregion
        #region Group Methods
        /// <summary>
        /// The event must have started, because UpdateStart reads its ActualStartTime, and a drill
        /// must be linked, because CreateGroups reads Drill.GroupCount. Groups must exist before
        /// AssignPlayers, since every assigner writes into Groups by position. The offset and the
        /// groups share one batch, so a single commit stores them together.
        /// </summary>
        public async Task Start()
        {
            // Start a batch
            IWriteBatch batch = DXData.StartBatch();

            UpdateStart(batch);

            // Create groups for the drill
            CreateGroups();

            // Assign players to the groups
            AssignPlayers();

            // Update the groups
            UpdateGroups(batch);

            await DXData.CommitBatch(batch);
        }

        /// <summary>
        /// The stats are cached only after the end has been committed.
        /// </summary>
        public async Task Stop()
        {
            // Start a batch
            IWriteBatch batch = DXData.StartBatch();

            UpdateEnd(batch);

            await DXData.CommitBatch(batch);

            // Cache stats
            CacheStats();
        }
        #endregion
        #region Group Methods

        // A saved group takes part through the groups made from it (GroupTemplateIds)
        public bool Contains(Group group)
        {
            // A null group finds nothing in Groups, because GetGroup returns null for a null id.
            return (GetGroup(group?.UniqueId) != null) || GroupTemplateIds.Contains(group?.UniqueId);
        }

        public Group GetGroup(string uniqueId)
        {
            return uniqueId != null ? Groups.Find(g => g.UniqueId == uniqueId) : null;
        }

        /// <summary>
        /// Walks the unsorted season roster and keeps each player who sits in some group of this
        /// activity other than the given one; a player who is only in the given group, or in no
        /// group, is left out.
        /// </summary>
        public List<Player> GetOtherPlayers(Group group)
        {
            var players = new List<Player>();

            foreach (Player player in GetPlayers())
            {
                if (InOtherGroup(player, group))
                {
                    players.Add(player);
                }
            }

            return players;
        }

        /// <summary>
        /// Stops at the first other group that holds the player; group equality and membership come
        /// from Group's own Equals and Contains.
        /// </summary>
        public bool InOtherGroup(Player player, Group group)
        {
            foreach (Group grp in Groups)
            {
                if (!grp.Equals(group) && grp.Contains(player))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends one group per drill group, numbered from 1, and gives each group a
        /// back-reference to this activity. A name carries a number only when there are several
        /// groups: with three groups the localized name gets 1, 2 and 3, and with one group it
        /// stands alone.
        /// </summary>
        private void CreateGroups()
        {
            string groupName = DXString.Get("activity.group");

            // Create Group Name
            int cnt = Drill.GroupCount;

            for (byte i = 1; i <= cnt; i++)
            {
                var group = new Group
                {
                    Name = cnt > 1 ? $"{groupName} {i}" : groupName,
                    Number = i,
                    Activity = this
                };

                Groups.Add(group);
            }
        }
        #endregion
        #region Assign Group Players
        /// <summary>
        /// A null or unknown assign type falls through like BlankKey and leaves the new groups
        /// empty.
        /// </summary>
        private void AssignPlayers()
        {
            switch (AssignType)
            {
                case BlankKey:
                    break;
                case RosterKey:
                    AssignRoster();
                    break;
                case RandomKey:
                    AssignRandom();
                    break;
                case GroupKey:
                    AssignGroup();
                    break;
                case PreviousKey:
                    AssignPrevious();
                    break;
            }
        }

        /// <summary>
        /// Every group receives the same roster list from the season.
        /// </summary>
        private void AssignRoster()
        {
            var roster = Event.Season.GetPlayers(true);

            foreach (Group group in Groups)
            {
                group.SetPlayers(roster);
            }
        }

        private void AssignRandom()
        {
            var roster = Event.Season.GetPlayers();
            int size = roster.Count;
            int num = Drill.GroupCount;
            var selected = new List<Player>(size);
            var rndGen = new System.Random();

            // Shuffle the players
            while (selected.Count < size)
            {
                // Draws random roster positions and keeps only players not yet taken, so the loop
                // ends once each player has been picked exactly once; with an empty roster it
                // never runs.
                int r = rndGen.Next() % size;
                Player player = roster[r];

                if (!selected.Contains(player))
                {
                    selected.Add(player);
                }
            }

            var plrLs = new List<List<Player>>(num);

            // Create group lists
            for (int i = 0; i < num; i++)
            {
                plrLs.Add(new List<Player>());
            }

            // Assign players to groups
            for (int p = 0; p < size;)
            {
                // Deals the shuffled players round-robin. With 7 players and 3 groups, positions
                // 0, 3 and 6 go to the first group, 1 and 4 to the second, and 2 and 5 to the
                // third, giving sizes 3, 2 and 2. The inner check skips the rest of the last,
                // partial round.
                for (int i = 0; i < num; i++)
                {
                    if (p < selected.Count) // Last couple of elements
                    {
                        Player player = selected[p];

                        plrLs[i].Add(player);

                        p++;
                    }
                }
            }

            // Create sorted groups
            for (int i = 0; i < num; i++)
            {
                // Each group is sorted by last name before it is stored, so the random draw shows
                // only in who lands where, not in list order. Groups[i] relies on CreateGroups
                // having made Drill.GroupCount groups, and Start calls it first.
                List<Player> sorted = plrLs[i].OrderBy(p => p.LastName).ToList();

                Groups[i].SetPlayers(sorted);
            }
        }

        /// <summary>
        /// Copies the players of the saved season groups listed in GroupTemplateIds into the new
        /// groups by position: the first template fills the first group, and so on for GroupCount
        /// groups.
        /// </summary>
        private void AssignGroup()
        {
            for (int i = 0; i < GroupCount; i++)
            {
                string groupId = GroupTemplateIds[i];
                Group group = Event.Season.GetGroup(groupId);

                Groups[i].SetPlayers(group.Players);
            }
        }

        /// <summary>
        /// Copies the group members of the previous activity in start order, position by position,
        /// as far as that activity has groups (none if it never started).
        /// </summary>
        private void AssignPrevious()
        {
            // The previous activity comes from Event.GetPrevActivity, which returns null for the
            // first activity, so nothing is copied in that case.
            Activity prev = Event.GetPrevActivity(this);

            if (prev != null)
            {
                for (int i = 0; i < GroupCount && i < prev.Groups.Count; i++)
                {
                    Group group = prev.Groups[i];

                    Groups[i].SetPlayers(group.Players);
                }
            }
        }
        #endregion

        /// <summary>
        /// Links Event, resolves Drill from the season by DrillId and gives each group its
        /// back-reference; most computed properties depend on this. A deep populate forces a stat
        /// reload and caches the result when the activity has ended.
        /// </summary>
        public async Task Populate(Event evt, bool deep)
        {
            Event = evt;
            Drill = evt.Season.GetDrill(DrillId);

            foreach (Group group in Groups)
            {
                group.Populate(this);
            }

            if (deep)
            {
                await PopulateStats(true, true);
            }
        }

        public async Task PopulateStats()
        {
            await PopulateStats(true, false);
        }

        /// <summary>
        /// Does nothing for an activity that has not started, and otherwise reloads only when the
        /// list is empty or force is set. An activity in progress always reads the store. An ended
        /// activity uses its cache unless the cache is missing or force is set; in that case it
        /// reads the store and writes the cache when shouldCache is true. For example, an ended
        /// activity with a cache and force false copies the cache and makes no read.
        /// </summary>
        public async Task PopulateStats(bool shouldCache, bool force)
        {
            if (!IsNew && ((Stats != null && Stats.Count == 0) || force))
            {
                if (IsInProgress)
                {
                    Stats = await ReadStats();
                }
                else if (IsEnded)
                {
                    StatCache cache = StatCache.Read(UniqueId);

                    if (cache == null || force)
                    {
                        Stats = await ReadStats();

                        if (Stats != null && shouldCache)
                        {
                            cache = CacheStats();
                        }
                    }
                    else
                    {
                        Stats = new List<Stat>(cache.Stats);
                    }
                }

                // Stat back-references are set again on every reload path, including the cache
                // path.
                PopulateStatFKs();
            }

        }

        public void PopulateStatFKs()
        {
            if (Stats != null)
            {
                foreach (Stat stat in Stats)
                {
                    stat.Populate(this);
                }
            }
        }

        /// <summary>
        /// Adds into the caller's shared AnalyzeData, so Event.BuildData can pass one instance
        /// through all its activities. Metrics and season players are added only when a drill is
        /// linked; stats are always added.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            await PopulateStats();

            if (Drill != null)
            {
                data.Metrics.UnionWith(Drill.Metrics);
                data.Players.UnionWith(Players);
            }

            data.Stats.AddRange(Stats);

            return data;
        }

        /// <summary>
        /// Admins may always create; other users may not create in a sample season.
        /// </summary>
        public static bool CanCreate(Event evt)
        {
            if(Shell.CurrentUser.IsAdmin)
            {
                return true;
            }

            if(evt.Season.IsSample)
            {
                return false;
            }

            return true;
        }

        #region I/O
        private async Task<List<Stat>> ReadStats()
        {
            return await ReadSubChildren<Stat>("Stats", "ActivityId", "Created");
        }

        /// <summary>
        /// Writes a copy of the current stat list under this activity's id; for ended activities,
        /// PopulateStats reads that copy back instead of querying the store.
        /// </summary>
        private StatCache CacheStats()
        {
            var cache = new StatCache
            {
                ActivityId = UniqueId,
                Stats = Stats.ToList()
            };

            cache.Write();

            return cache;
        }

        private void UpdateStart(IWriteBatch batch)
        {
            // Stores the minutes from the event's actual start to now, so a start at 18:30 in an
            // event started at 18:00 gives 30, whatever the plan.
            ActualStartOffset = (int) DXUtils.Now().Subtract(Event.ActualStartTime.Value).TotalMinutes;

            // Only the offset field is written; it is queued in the caller's batch and stored when
            // Start commits.
            Update(batch, nameof(ActualStartOffset), ActualStartOffset);
        }

        /// <summary>
        /// The int cast truncates partial minutes, so a run of 14 minutes 50 seconds is stored as
        /// 14. ActualStartTime needs the event's actual start and this activity's offset.
        /// </summary>
        private void UpdateEnd(IWriteBatch batch)
        {
            // Stores the minutes from the actual start to now.
            ActualDuration = (int) DXUtils.Now().Subtract(ActualStartTime).TotalMinutes;

            Update(batch, nameof(ActualDuration), ActualDuration);
        }

        /// <summary>
        /// Standalone write of the Groups field; the batch overload below queues the same field for
        /// a caller's commit, as Start does.
        /// </summary>
        public async Task UpdateGroups()
        {
            await Update(nameof(Groups));
        }

        public void UpdateGroups(IWriteBatch batch)
        {
            Update(batch, nameof(Groups), Groups);
        }

        /// <summary>
        /// Stats are deleted first, then their cache, and the activity record last. remove also
        /// drops this activity from the event's Activities list; Event.Delete passes false because
        /// it is still enumerating that list.
        /// </summary>
        public override async Task Delete(bool remove = false)
        {
            await DeleteStats();

            StatCache.Delete(UniqueId);

            if (remove)
            {
                Event.Activities.Remove(this);
            }

            await base.Delete();
        }

        /// <summary>
        /// Loads with force and without caching, so the stats come from the store and no cache is
        /// written just before it is deleted. Deletes are split into batches of at most
        /// DXData.MaxBatchSize: with a limit of 500, 1,200 stats take three commits of 500, 500 and
        /// 200. The list is cleared afterwards.
        /// </summary>
        private async Task DeleteStats()
        {
            // We need to have the ActualCnt/Dur to ensure the Stats are loaded
            await PopulateStats(false, true);

            if (Stats != null && Stats.Count > 0)
            {
                int index = 0;
                int total = Stats.Count;

                while (index < total)
                {
                    IWriteBatch batch = DXData.StartBatch();

                    for (int count = 0; count < DXData.MaxBatchSize; count++)
                    {
                        if (index >= total)
                        {
                            break;
                        }

                        Stats[index].Delete(batch);
                        index++;
                    }

                    await DXData.CommitBatch(batch);
                }

                Stats.Clear();
            }
        }
        #endregion
    }
}
