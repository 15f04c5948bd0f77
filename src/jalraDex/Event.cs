/*
 * Models a season's event, which owns a set of activities. Populate must run first: it sets
 * Season, which activities need to resolve drills and players, then reads and populates each
 * activity and resolves the coach, statistician and venue from the season. Start and End stamp the
 * actual times that decide IsNew, IsInProgress and IsEnded, and End also refreshes the season's
 * consumed total. Next and previous activity lookups order activities by planned start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using Plugin.CloudFirestore.Attributes;
using Xamarin.Forms;

namespace jalraDex
{
    public class Event : DXImageModel
    {
        #region Constants

        public const string CollectionKey = "Events";
        public const string PracticeKey = "practice";
        public const string GameKey = "game";
        public const string ScrimmageKey = "scrimmage";
        public const string MeetingKey = "meeting";
        public const string TryoutKey = "tryout";

        /// <summary>
        /// Color indexes this array by the position of Type in the "event.type" lookup.
        /// </summary>
        public static readonly Color[] EventColors =
        {
            Color.FromHex("#CA268C"),
            Color.FromHex("#00BFA5"),
            Color.FromHex("#B1F3BE"),
            Color.FromHex("#2196F3"),
            Color.FromHex("#6A1B9A")
        };

        #endregion

        #region Properties
        public string Type { get; set; }
        /// <summary>
        /// This is the planned start. Duration is in minutes, and activity offsets count minutes
        /// from this time.
        /// </summary>
        public DateTimeOffset StartTime { get; set; }
        public int Duration { get; set; }

        /// <summary>
        /// Start and End set these, and their presence alone decides the lifecycle properties
        /// below.
        /// </summary>
        public DateTimeOffset? ActualStartTime { get; set; }
        public DateTimeOffset? ActualEndTime { get; set; }

        public string Notes { get; set; }

        [Ignored]
        public string TypeName => DXString.GetLookupValue("event.type", Type);

        [Ignored]
        public string Name => DXUtils.MonthFromDate(StartTime, true);

        [Ignored]
        public string ShortName => DXUtils.MonthFromDate(StartTime, false);
        #endregion
        #region FKs
        public string CoachId { get; set; }
        public string VenueId { get; set; }
        public string StatisticianId { get; set; }
        public string SeasonId { get; set; }
        #endregion
        #region Child FKs
        [Ignored]
        public int ActivityCount => Activities.Count;

        [Ignored]
        public Color Color => EventColors[DXString.GetLookupIndex("event.type", Type).Value];

        [Ignored]
        public DateTimeOffset EndTime => StartTime.Add(TimeSpan.FromMinutes(Duration));

        [Ignored]
        public DateTime LocalStartTime => StartTime.LocalDateTime;

        [Ignored]
        public DateTime LocalEndTime => EndTime.LocalDateTime;

        [Ignored]
        public bool IsPractice => Type == PracticeKey;

        [Ignored]
        public bool IsNew => !ActualStartTime.HasValue;

        [Ignored]
        public bool IsEnded => ActualEndTime.HasValue;

        [Ignored]
        public bool IsInProgress => !IsNew && !IsEnded;
        #endregion

        #region FK Objects
        [Ignored]
        public Coach Coach { get; set; }

        [Ignored]
        public Venue Venue { get; set; }

        [Ignored]
        public Statistician Statistician { get; set; }

        [Ignored]
        public List<Activity> Activities { get; set; }
        #endregion

        [Ignored]
        public Season Season { get; set; }

        [Ignored]
        public Team Team => Season.Team;

        #region Constructors

        public Event()
        {
            BaseCollectionKey = CollectionKey;
            Activities = new List<Activity>();
        }

        #endregion

        #region Methods
        public int DrillCount()
        {
            int count = 0;

            foreach (Activity activity in Activities)
            {
                if (activity.IsDrill)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts an activity that has not started as well as one that is running. The result is
        /// true until every activity has ended, and false for an event with no activities.
        /// </summary>
        public bool IsActivityInProgress()
        {
            foreach (Activity activity in Activities)
            {
                if (activity.IsNew || activity.IsInProgress)
                {
                    return true;
                }
            }

            return false;
        }

        public Activity GetActivity(Drill drill)
        {
            foreach (Activity activity in Activities)
            {
                if (activity.Equals(drill))
                {
                    return activity;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the latest planned activity end, but never a time before the event's own start.
        /// With an 18:00 start and activities ending at 18:30 and 18:45 it returns 18:45; with no
        /// activities it returns 18:00.
        /// </summary>
        public DateTimeOffset GetLastActivityTime()
        {
            DateTimeOffset lastTime = StartTime;

            foreach (Activity activity in Activities)
            {
                DateTimeOffset endTime = activity.EndTime;

                if (endTime.CompareTo(lastTime) > 0)
                {
                    lastTime = endTime;
                }
            }

            return lastTime;
        }

        /// <summary>
        /// Matches current by reference and returns the activity sorted right after it; null when
        /// current is last or is not in the list.
        /// </summary>
        public Activity GetNextActivity(Activity current)
        {
            IOrderedEnumerable<Activity> activities = Activities.OrderBy(a => a.StartTime);
            bool next = false;

            foreach (Activity activity in activities)
            {
                if (next)
                {
                    return activity;
                }

                next |= activity == current;
            }

            return null;
        }

        /// <summary>
        /// Unlike GetNextActivity, this matches by Equals, that is by UniqueId. A null current
        /// gives the last activity, the first activity gives null, and an activity not in the list
        /// also gives null.
        /// </summary>
        public Activity GetPrevActivity(Activity current)
        {
            List<Activity> activities = Activities.OrderBy(a => a.StartTime).ToList();

            if (current == null)
            {
                return activities.Count > 0 ? activities.Last() : null;
            }

            Activity prev = null;

            foreach (Activity activity in activities)
            {
                if (activity.Equals(current))
                {
                    return prev;
                }

                prev = activity;
            }

            return null;
        }

        /// <summary>
        /// Stamps the actual start only once, so later calls keep the first time.
        /// </summary>
        public async Task Start()
        {
            if(IsNew)
                await UpdateStart();
        }

        /// <summary>
        /// Has no guard, so each call overwrites ActualEndTime with the current time before
        /// updating the season.
        /// </summary>
        public async Task End()
        {
            await UpdateEnd();
            await Season.UpdateConsumed();
        }

        /// <summary>
        /// Season is set before the activities are populated, because Activity.Populate reads
        /// evt.Season. Activities are then populated one at a time, each awaited.
        /// </summary>
        public async Task Populate(Season season, bool deep)
        {
            Season = season;

            Activities = await ReadChildren<Activity>("Activities", "EventId");

            foreach (Activity activity in Activities)
            {
                await activity.Populate(this, deep);
            }

            Coach = season.GetCoach(CoachId);
            Statistician = season.GetStatistician(StatisticianId);
            Venue = season.GetVenue(VenueId);
        }

        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Activity activity in Activities)
            {
                await activity.BuildData(data);
            }

            return data;
        }

        /// <summary>
        /// Admins may always create; other users may not create in a sample season, the same rule
        /// as Activity.CanCreate.
        /// </summary>
        public static bool CanCreate(Season season)
        {
            return Shell.CurrentUser.IsAdmin || !season.IsSample;
        }
        #endregion
        #region I/O
        private async Task UpdateStart()
        {
            ActualStartTime = DXUtils.Now();

            await Update(nameof(ActualStartTime));
        }

        private async Task UpdateEnd()
        {
            ActualEndTime = DXUtils.Now();

            await Update(nameof(ActualEndTime));
        }

        /// <summary>
        /// Children are deleted with remove false, because removing from Activities while this loop
        /// enumerates it would break the enumeration.
        /// </summary>
        public override async Task Delete(bool remove = false)
        {
            foreach (Activity activity in Activities)
            {
                await activity.Delete(false);
            }

            if (remove)
            {
                Season.Events.Remove(this);
            }

            await base.Delete();
        }
        #endregion
    }
}
