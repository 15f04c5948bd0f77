using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using Xamarin.Forms;
using TorvoVik;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control.Image;

namespace jalraDex
{
    /// <summary>
    /// A user can have multiple organizations. Each organization
    /// can have multiple teams playing under its brand name.
    /// </summary>
    public class Organization : DXImageModel
    {
        public const string CollectionKey = "Organizations";
        /// <summary>
        /// Type stores one of these keys. IsClub and IsHighSchool compare against them exactly.
        /// </summary>
        public const string ClubKey = "club";
        public const string HighSchoolKey = "high";

        /// <summary>
        /// When ColorValue is null, Color falls back to this value.
        /// </summary>
        public static readonly Color DefaultColor = DXImageArea.DefaultColor;

        /// <summary>
        /// Indicates if this organization represents sample data.
        /// </summary>
        /// <value><c>true</c> if is sample; otherwise, <c>false</c>.</value>
        public bool IsSample { get; set; }

        /// <summary>
        /// Gets or sets whether this is debug data.
        /// </summary>
        public bool IsDebug { get; set; }

        /// <summary>
        /// The type of organization (key).
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// For club teams, the name of the organization.
        /// For high schools, the name of the school.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// The desired abbreviation to display in the UI.
        /// There can only be one of a given abbreviation.
        /// </summary>
        /// <value>The abbreviation.</value>
        public string Abbreviation { get; set; }

        /// <summary>
        /// The team mascot name.
        /// </summary>
        /// <value>The mascot.</value>
        public string Mascot { get; set; }

        /// <summary>
        /// The city where this team primarily resides.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }

        /// <summary>
        /// Notes about this organization.
        /// </summary>
        /// <value>The notes.</value>
        public string Notes { get; set; }

        /// <summary>
        /// The color value of data for this organization.
        /// </summary>
        /// <value>The color value.</value>
        public uint? ColorValue { get; set; }

        /// <summary>
        /// Gets or sets the user unique identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public string UserId { get; set; }

        /// <summary>
        /// A secondary unique ID for the object based on the first 5 characters of
        /// the internal ID. It is sometimes handy for humans to be able to correlate
        /// objects using a more manageable ID.
        /// </summary>
        /// <value>The debug identifier.</value>
        [Ignored]
        public string DebugId { get { return UniqueId.Substring(0, 5); } }

        /// <summary>
        /// Display text is looked up from Type through the "organization.type" table.
        /// </summary>
        [Ignored]
        public string TypeName
        {
            get { return DXString.GetLookupValue("organization.type", Type); }
        }

        /// <summary>
        /// Gets the color of the organization. If the color hasn't been
        /// set yet, the default color is returned.
        /// </summary>
        /// <value>The color.</value>
        [Ignored]
        public Color Color
        {
            get
            {
                // A null ColorValue means "not set", not black.
                if (!ColorValue.HasValue) return DefaultColor;
                return Color.FromUint(ColorValue.Value);
            }
            // Setting Color always stores a value, so the default can no longer be told apart
            // afterwards.
            set { ColorValue = value.ColorToUint(); }
        }

        /// <summary>
        /// Indicates if this is a club organization.
        /// </summary>
        /// <value><c>true</c> if is club; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool IsClub
        {
            get { return this.Type == ClubKey; }
        }

        /// <summary>
        /// Indicates if this is a high school organization.
        /// </summary>
        /// <value><c>true</c> if is high school; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool IsHighSchool
        {
            get { return this.Type == HighSchoolKey; }
        }

        /// <summary>
        /// Gets the teams that the user is tracking.
        /// </summary>
        /// <value>The teams.</value>
        [Ignored]
        public List<Team> Teams { get; private set; }

        [Ignored]
        public User User { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:jalraDex.Organization"/> class.
        /// </summary>
        public Organization() : base()
        {
            BaseCollectionKey = CollectionKey;
            Teams = new List<Team>();
            IsSample = false;
            IsDebug = false;
        }

        /// <summary>
        /// Compares one object to another for equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            Organization o = obj as Organization;
            // Identity is by UniqueId alone, and GetHashCode follows it. List Contains and Remove
            // depend on this.
            return (o != null && o.UniqueId.Equals(this.UniqueId));
        }

        /// <summary>
        /// Gets the hash code for the object.
        /// </summary>
        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        /// <summary>
        /// Determines whether the given organization list contains the specified UID.
        /// </summary>
        /// <returns><c>true</c> if the list contains the given organization; otherwise, <c>false</c>.</returns>
        /// <param name="list">List.</param>
        /// <param name="uniqueId">Unique identifier.</param>
        public static bool Contains(List<Organization> list, string uniqueId)
        {
            // Unlike the User loops, this one does not skip null entries.
            foreach (Organization o in list)
            {
                if (o.UniqueId == uniqueId) return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the scope of the data to the specified organization,
        /// creating the global scope if the organization is null.
        /// </summary>
        /// <param name="org">Org.</param>
        public static void SetScope(Organization org)
        {
            // A null org clears the stored scope, which is the global scope.
            DXPreferences.Set("scope.org", org?.UniqueId);
            // Cards are locked only when the org is a sample and the user is not an admin. This
            // reads Shell.CurrentUser, so a user must be logged in.
            DXCard.GlobalLock = org != null && org.IsSample && !Shell.CurrentUser.IsAdmin;
        }

        /// <summary>
        /// Reads all nested objects in the organization.
        /// </summary>
        public async Task Populate()
        {
            // Children are matched on their OrganizationId field. Each team gets its parent
            // reference before its own Populate.
            Teams = await ReadChildren<Team>("Teams", "OrganizationId");
            foreach (Team t in Teams)
            {
                t.Organization = this;
                await t.Populate();
            }
        }

        /// <summary>
        /// Gets the team.
        /// </summary>
        /// <returns>The team.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public Team GetTeam(string uniqueId)
        {
            return Teams.Find(t => t.UniqueId == uniqueId);
        }

        /// <summary>
        /// Gets the team by name.
        /// </summary>
        /// <returns>The team by name.</returns>
        /// <param name="name">Name.</param>
        public Team GetTeamByName(string name)
        {
            string match = name.ToCanonical(true);
            foreach (Team t in Teams)
            {
                // A team with a null Name throws here.
                string tn = t.Name.ToCanonical(true);
                if (tn.Equals(match)) return t;
            }
            return null;
        }

        /// <summary>
        /// Gets all of the players.
        /// </summary>
        public List<Player> GetPlayers()
        {
            List<Player> list = new List<Player>();
            foreach (Team t in Teams)
            {
                list.AddRange(t.GetPlayers());
            }
            return list;
        }

        /// <summary>
        /// Builds the data map for analysis.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            // Teams add to the same shared data object one after another, so the result
            // accumulates across teams.
            foreach (Team t in Teams)
            {
                await t.BuildData(data);
            }
            return data;
        }

        /// <summary>
        /// Determines if the user can create a new organization.
        /// </summary>
        /// <returns><c>true</c> if this instance can create; otherwise, <c>false</c>.</returns>
        public static bool CanCreate()
        {
            // Creation is never limited at this level.
            return true;
        }


        /// <summary>
        /// Reads the organization.
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public static async Task<Organization> Read(string uniqueId)
        {
            return await DXModel.Read<Organization>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// Reads the list of sample organizations
        /// </summary>
        public static async Task<IEnumerable<Organization>> ReadSample()
        {
            return await DXModel.ReadList<Organization>(CollectionKey, "IsSample", true);
        }

        /// <summary>
        /// Reads the list of debug organizations. This is a test org
        /// that is hidden from the UI and can be used for dev work.
        /// </summary>
        /// <returns>The debug.</returns>
        public static async Task<IEnumerable<Organization>> ReadDebug()
        {
            return await DXModel.ReadList<Organization>(CollectionKey, "IsDebug", true);
        }

        /// <summary>
        /// Reads the list of organizations that the specified user ID owns.
        /// </summary>
        public static async Task<IEnumerable<Organization>> ReadOwned(string userId)
        {
            return await DXModel.ReadList<Organization>(CollectionKey, "UserId", userId);
        }

        /// <summary>
        /// Deletes the organization and all of its teams, and removes it from
        /// the owning user's collection so that a subsequent update() call
        /// doesn't recreate the data.
        /// </summary>
        /// <param name="remove">Remove.</param>
        /// <returns>The delete.</returns>
        public override async Task Delete(bool remove = false)
        {
            // Teams are deleted with remove=false so Teams is not changed while the loop walks
            // over it.
            foreach (Team t in Teams)
            {
                await t.Delete(false);
            }
            // The org is removed from the owner's in-memory list so a later update cannot recreate
            // it. User must be set, or this throws. The remove argument is not used here.
            this.User.Organizations.Remove(this);

            await base.Delete(false);
            // The launch path is cleared, since it could point into the deleted data.
            DXPreferences.Set("launch.path", (String)null);
        }
    }
}
