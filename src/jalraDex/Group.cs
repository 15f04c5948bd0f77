/*
 * Model for a named group of players, stored in the "Groups" collection. Player ids are saved, and
 * the Player objects are rebuilt from them through a season, either directly or via an activity's
 * event. AddPlayer, SetPlayers and Clear keep PlayerIds and Players in step. Equality uses
 * UniqueId. BuildData collects data from every activity in the season that contains this group.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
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
    public class Group : DXImageModel
    {
        public const string CollectionKey = "Groups";

        // Saved data
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSorted { get; set; } = false;
        /// <summary>
        /// Stored as a byte, so it holds 0 to 255.
        /// </summary>
        public byte Number { get; set; }
        public List<string> PlayerIds { get; set; }
        public string SeasonId { get; set; }

        // Derived data
        [Ignored]
        public override string ObjectName => Name;
        [Ignored]
        public string CountLabel => string.Format("{0} {1}", Players.Count, DXString.Get("player.plural"));
        [Ignored]
        public List<Player> Players { get; private set; }
        [Ignored]
        public Season Season { get; set; }
        [Ignored]
        public Activity Activity { get; set; }

        // ---------------------------------------------------------------

        public Group()
        {
            BaseCollectionKey = CollectionKey;
            PlayerIds = new List<string>();
            Players = new List<Player>();
        }

        public override bool Equals(object obj)
        {
            Group value = obj as Group;
            return value != null && value.UniqueId.Equals(UniqueId);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        public bool Contains(Player player)
        {
            // List.Contains uses Player's own equality.
            return Players.Contains(player);
        }

        public void AddPlayer(Player player)
        {
            PlayerIds.Add(player.UniqueId);
            Players.Add(player);
        }

        /// <summary>
        /// Replaces the membership: clears both lists, then adds each player in order.
        /// </summary>
        public void SetPlayers(List<Player> players)
        {
            Clear();
            foreach (Player player in players)
                AddPlayer(player);
        }

        public void Clear()
        {
            PlayerIds.Clear();
            Players.Clear();
        }

        /// <summary>
        /// Adds into the given AnalyzeData and returns it. Season must be set, and each matching
        /// activity is awaited in turn.
        /// </summary>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            foreach (Event evt in Season.Events)
            {
                foreach (Activity act in evt.Activities)
                {
                    if (act.Contains(this))
                    {
                        await act.BuildData(data);
                    }
                }
            }

            return data;
        }

        public static bool CanCreate(Season season)
        {
            // Same rule as the other models written differently: in a sample season only admins
            // may create, elsewhere anyone can.
            return season.IsSample ? Shell.CurrentUser.IsAdmin : true;
        }

        public void Populate(Season season)
        {
            Season = season;
            PopulatePlayers(season);
        }

        /// <summary>
        /// For a group owned by an activity, players are resolved through the activity's event's
        /// season.
        /// </summary>
        public void Populate(Activity activity)
        {
            Activity = activity;
            PopulatePlayers(activity.Event.Season);
        }

        private void PopulatePlayers(Season season)
        {
            // Cleared first, so calling Populate again rebuilds the list instead of adding to it.
            Players.Clear();
            foreach (string key in PlayerIds)
                Players.Add(season.GetPlayer(key));
        }

        public override async Task Delete(bool remove = false)
        {
            if (remove)
            {
                // The null-conditional calls let removal work whether the group hangs off a
                // season, an activity or both.
                Season?.Groups.Remove(this);
                Activity?.Groups.Remove(this);
            }
            await base.Delete();
        }
    }
}
