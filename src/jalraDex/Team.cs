using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using Xamarin.Forms;
using TorvoVik;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.Utils;

namespace jalraDex
{
    /// <summary>
    /// Represents a team within an organization.
    /// </summary>
    public class Team : DXImageModel
    {
        public const string CollectionKey = "Teams";

        /// <summary>
        /// The gender of the team (boys or girls).
        /// </summary>
        /// <value>The gender.</value>
        public string Gender { get; set; }

        /// <summary>
        /// Indicates if this is a club or high school team.
        /// </summary>
        /// <value>The level.</value>
        public string Level { get; set; }

        /// <summary>
        /// The sport, i.e., baseball or softball.
        /// </summary>
        /// <value>The sport.</value>
        public string Sport { get; set; }

        /// <summary>
        /// The desired name to use for the team.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the league.
        /// </summary>
        public string League { get; set; }

        /// <summary>
        /// Gets or sets the division.
        /// </summary>
        public string Division { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// A set of key/value pairs to store arbitrary custom categories. The
        /// reason for doing this is the Teams collection can get a little
        /// large in the Firestore when we consider the magnitude of the object.
        /// Using strings instead of Dictionary because of Firestore compatibility.
        ///
        /// Never delete these from the collection. (Just hide them.)
        ///
        /// We are also using a DXListItem instead of a KeyValuePair because
        /// some of the entries (e.g. "Location") need an associated color value
        /// that isn't supported by the KVP struct.
        /// </summary>
        /// <value>The categories.</value>
        public List<DXListItem> Categories { get; set; }


        /// <summary>
        /// Gets the gender of the team.
        /// </summary>
        [Ignored]
        public string GenderName
        {
            get { return DXString.GetLookupValue("team.gender", Gender); }
        }

        /// <summary>
        /// Gets the sport name for the team.
        /// </summary>
        [Ignored]
        public string SportName
        {
            get { return DXString.GetLookupValue("team.sport", Sport); }
        }

        /// <summary>
        /// Gets or sets the organization unique identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the owner unique identifier.
        /// </summary>
        /// <value>The owner identifier.</value>
        public string OwnerId { get; set; }

        /// <summary>
        /// Gets the full name of the team.
        /// </summary>
        [Ignored]
        public string FullName
        {
            // The names and color below all come from the parent Organization, which must be
            // assigned after a read, or these throw.
            get { return Organization.Name + " " + Name; }
        }

        /// <summary>
        /// Gets the school's full name.
        /// </summary>
        [Ignored]
        public string ShortName
        {
            get { return Organization.Name; }
        }

        /// <summary>
        /// Gets the abbreviation of the school name.
        /// </summary>
        [Ignored]
        public string Abbreviation
        {
            get { return Organization.Abbreviation; }
        }

        /// <summary>
        /// Gets the color of the team, which is the color of its organization.
        /// </summary>
        /// <value>The color.</value>
        [Ignored]
        public Color Color
        {
            get { return Organization.Color; }
        }

        /// <summary>
        /// Indicates if this is sample data.
        /// </summary>
        /// <value><c>true</c> if is sample; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool IsSample { get { return Organization.IsSample; } }

        /// <summary>
        /// Gets the list of seasons.
        /// </summary>
        /// <value>The seasons.</value>
        [Ignored]
        public List<Season> Seasons { get; private set; }

        [Ignored]
        public Organization Organization { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:jalraDex.Team"/> class.
        /// </summary>
        public Team() : base()
        {
            BaseCollectionKey = CollectionKey;
            Categories = new List<DXListItem>();
            Seasons = new List<Season>();
        }

        /// <summary>
        /// Compares one object to another for equality. Match is based entirely
        /// on UID.
        /// </summary>
        /// <returns>True if they are equal; otherwise, false.</returns>
        /// <param name="obj">Object.</param>
        public override bool Equals(object obj)
        {
            Team t = obj as Team;
            return (t != null && t.UniqueId.Equals(this.UniqueId));
        }

        /// <summary>
        /// Gets the hash code for the team.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        /// <summary>
        /// Gets the human-readable level.
        /// </summary>
        /// <returns>The level name.</returns>
        /// <param name="club">Club.</param>
        /// <param name="level">Level.</param>
        public static string GetLevelName(bool club, string level)
        {
            if (level == null) return null;
            return DXString.GetLookupValue(club ? "team.level.club" : "team.level.hs", level);
        }

        /// <summary>
        /// Gets the specified custom category.
        /// </summary>
        /// <returns>The category.</returns>
        /// <param name="key">Key.</param>
        public string GetCategory(string key)
        {
            foreach (DXListItem item in Categories)
            {
                if (item.Key == key) return item.Value;
            }
            return null;
        }

        /// <summary>
        /// Adds the specified category to the team list.
        /// </summary>
        /// <returns>The category.</returns>
        /// <param name="category">Category.</param>
        public async Task AddCategory(string category)
        {
            // A null or empty category does nothing. Duplicate keys are not checked, so repeat
            // calls add repeat entries. GetCategory returns the first match.
            if (!String.IsNullOrEmpty(category))
            {
                // The key is the canonical form of the text, and the original text is kept as the
                // value.
                string key = category.ToCanonical(true);
                Categories.Add(new DXListItem(key, category));
                await Update("Categories");
            }
        }

        /// <summary>
        /// Reads the child objects for this parent. Be sure to follow the
        /// call by assigning the parent object. Call this function top-
        /// down from the User object.
        /// </summary>
        public async Task Populate()
        {
            // Seasons get only their parent reference here, not their own populate call. The
            // players and events that GetPlayers and BuildData walk must be loaded elsewhere.
            Seasons = await ReadChildren<Season>("Seasons", "TeamId");
            foreach (Season o in Seasons)
            {
                o.Team = this;
            }
        }

        /// <summary>
        /// Gets the season by UID.
        /// </summary>
        /// <returns>The season.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public Season GetSeason(string uniqueId)
        {
            return Seasons.Find(s => s.UniqueId == uniqueId);
        }

        /// <summary>
        /// Gets the season by name.
        /// </summary>
        /// <returns>The season by name.</returns>
        /// <param name="name">Name.</param>
        public Season GetSeasonByName(string name)
        {
            string match = name.ToCanonical(true);
            foreach (Season s in Seasons)
            {
                string sn = s.Name.ToCanonical(true);
                if (sn.Equals(match)) return s;
            }
            return null;
        }

        /// <summary>
        /// Gets all of the players.
        /// </summary>
        public List<Player> GetPlayers()
        {
            List<Player> list = new List<Player>();
            foreach (Season s in Seasons)
            {
                // Players are listed season by season. A player in several seasons is not merged.
                list.AddRange(s.Players);
            }
            return list;
        }

        /// <summary>
        /// Builds the data map for analysis.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            // Each season adds to the same shared data object in turn.
            foreach (Season s in Seasons)
            {
                await s.BuildData(data);
            }
            return data;
        }

        /// <summary>
        /// Determines if the user can create a new team. Only admins
        /// can create teams in sample organizations.
        /// </summary>
        /// <returns><c>true</c> if this instance can create the specified organization; otherwise, <c>false</c>.</returns>
        public static bool CanCreate(Organization organization)
        {
            // Reads Shell.CurrentUser, so this throws when no user is logged in.
            return Shell.CurrentUser.IsAdmin || !organization.IsSample;
        }


        /// <summary>
        /// Reads the team.
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public static async Task<Team> Read(string uniqueId)
        {
            return await DXModel.Read<Team>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// Delete the specified Team and cascades to all of its seasons.
        /// If remove is true, the team is also removed from its organization.
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="remove">Remove from the parent collection.</param>
        public override async Task Delete(bool remove = false)
        {
            // Seasons are deleted with remove=false so Seasons is not changed during the loop.
            foreach (Season s in Seasons)
            {
                await s.Delete(false);
            }

            // The team is taken out of its organization only on request, and Organization must be
            // set for that.
            if (remove) this.Organization.Teams.Remove(this);
            await base.Delete(false);
        }
    }
}
