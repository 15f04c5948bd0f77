using System;
using System.Threading.Tasks;
using System.Collections.Generic;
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
    /// Represents a Player.
    /// </summary>
    public class Player : DXImageModel
    {
        public const string CollectionKey = "Players";

        /// <summary>
        /// Gets or sets the root data for this player. This is set
        /// when the player is linked to another player.
        /// </summary>
        /// <value>The identifier.</value>
        public Root Root { get; set; }

        /// <summary>
        /// The player's first name.
        /// </summary>
        /// <value>The name of the first.</value>
        public string FirstName { get; set; }

        /// <summary>
        /// The player's last name.
        /// </summary>
        /// <value>The name of the last.</value>
        public string LastName { get; set; }

        /// <summary>
        /// The player's nickname.
        /// </summary>
        /// <value>The nickname.</value>
        public string Nickname { get; set; }

        /// <summary>
        /// The player's jersey number.
        /// </summary>
        /// <value>The number.</value>
        public string Number { get; set; }


        /// <summary>
        /// Gets or sets the player positions.
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the grade year, i.e., fr, so, jr, sr.
        /// </summary>
        /// <value>The year.</value>
        public string Year { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the season unique identifier.
        /// </summary>
        /// <value>The season identifier.</value>
        public string SeasonId { get; set; }


        /// <summary>
        /// Indicates if this player is "rooted" i.e. linked to a different
        /// player on another team or group. This might happen if the player
        /// moves between various levels of play.
        /// </summary>
        /// <value><c>true</c> if is rooted; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool IsRooted { get { return this.Root != null; } }

        /// <summary>
        /// Gets the root identifier. This will be the rooted player's root
        /// if rooted, else it returns the current identifier.
        /// </summary>
        /// <value>The root identifier.</value>
        [Ignored]
        public string RootId
        {
            // An unrooted player is its own root.
            get { return IsRooted ? this.Root.RootId : this.UniqueId; }
        }

        /// <summary>
        /// Gets the grade year human readable name.
        /// </summary>
        /// <value>The name of the year.</value>
        [Ignored]
        public string YearName
        {
            get { return DXString.GetLookupValue("player.year", Year); }
        }

        /// <summary>
        /// Gets the full name of the player.
        /// </summary>
        /// <value>The name of the full.</value>
        [Ignored]
        public string FullName
        {
            get { return GetFullName(); }
        }

        /// <summary>
        /// Gets the object name.
        /// </summary>
        /// <value>The name of the object.</value>
        [Ignored]
        public override string ObjectName
        {
            get { return FullName; }
        }

        /// <summary>
        /// Indicates if this player has a profile photo.
        /// </summary>
        /// <value><c>true</c> if has photo; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool HasPhoto { get { return !String.IsNullOrEmpty(this.ImageUrl); } }

        /// <summary>
        /// Indicates if the player has a non-null number.
        /// </summary>
        /// <value><c>true</c> if has number; otherwise, <c>false</c>.</value>
        [Ignored]
        public bool HasNumber { get { return !String.IsNullOrEmpty(Number); } }

        /// <summary>
        /// Gets the color of the player's season.
        /// </summary>
        /// <value>The color.</value>
        [Ignored]
        public Color Color { get { return this.Season.Color; } }

        /// <summary>
        /// Indicates whether the player's first name is impacted
        /// by a duplicate name within its category.
        /// </summary>
        [Ignored]
        public bool DuplicateFirst { get; set; }

        /// <summary>
        /// This is set to true on the player whose last name must be
        /// disambiguated from (another player's) first name.
        /// </summary>
        [Ignored]
        public bool DuplicateLast { get; set; }

        /// <summary>
        /// Gets the season.
        /// </summary>
        [Ignored]
        public Season Season { get; set; }


        public Player() : base()
        {
            BaseCollectionKey = CollectionKey;
        }

        /// <summary>
        /// Compares one object to another for equality. Match is based entirely
        /// on UID.
        /// </summary>
        /// <returns>TRUE if they are equal; otherwise FALSE.</returns>
        /// <param name="obj">Object.</param>
        public override bool Equals(object obj)
        {
            Player p = obj as Player;
            return (p != null && p.UniqueId.Equals(UniqueId));
        }

        /// <summary>
        /// Determines if the player's unique ID matches the specified string.
        /// </summary>
        /// <returns><c>true</c>, if equals was passed, <c>false</c> otherwise.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public bool Equals(string uniqueId)
        {
            return UniqueId.Equals(uniqueId);
        }

        /// <summary>
        /// Gets the hash code for the player.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        /// <summary>
        /// Gets the full name, to the designated maximum length.
        /// </summary>
        /// <returns>The full name.</returns>
        /// <param name="maxLen">Max length.</param>
        public string GetFullName(int maxLen = 0)
        {
            string fn = FirstName + " " + LastName;
            // Example: "Ann Lee" with maxLen 3 gives "Ann". A maxLen of 0 or less means no limit.
            int max = Math.Min(maxLen, fn.Length);
            return maxLen <= 0 ? fn : fn.Substring(0, max);
        }

        /// <summary>
        /// Gets the abbreviation with first name only, to the desired max length.
        /// </summary>
        /// <returns>The abbrev first.</returns>
        /// <param name="maxLen">Max length.</param>
        public string GetAbbrevFirst(int maxLen = 10)
        {
            // FirstName must be at least one character long, or Substring throws. Example: "Ann
            // Lee" gives "A. Lee", cut to maxLen.
            string fn = FirstName.Substring(0, 1) + ". " + LastName;
            int max = Math.Min(fn.Length, maxLen);
            return maxLen <= 0 ? fn : fn.Substring(0, max);
        }

        /// <summary>
        /// Gets the abbreviation with last name only, to the desired max length.
        /// </summary>
        /// <returns>The abbrev last.</returns>
        /// <param name="maxLen">Max length.</param>
        public string GetAbbrevLast(int maxLen = 8)
        {
            // Example: "Alexandra Smith" with maxLen 8 gives "Alexandr S.". LastName must not be
            // empty.
            string fn = FirstName.Substring(0, Math.Min(maxLen, FirstName.Length));
            string ln = LastName.Substring(0, 1);
            return fn + " " + ln + ".";
        }

        /// <summary>
        /// Builds the data map for analysis.
        /// </summary>
        /// <returns>The data.</returns>
        public async Task<AnalyzeData> BuildData(AnalyzeData data)
        {
            // Add this player to the list
            data.Players.Add(this);

            // Walk over each event
            foreach (Event e in this.Season.Events)
            {
                // Walk over each activity
                foreach (Activity a in e.Activities)
                {
                    // Force activity to populate the stat array
                    await a.PopulateStats();

                    // Walk over the stats
                    foreach (Stat stat in a.Stats)
                    {
                        // Add stat for this player
                        if (this.Equals(stat.Player))
                        {
                            // Metrics are added once for every matching stat, so a metric can
                            // appear more than once.
                            data.Metrics.Add(stat.Metric);
                            data.Stats.Add(stat);
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Determines if a player can be created using the specified season.
        /// </summary>
        /// <returns><c>true</c> if this instance can create the specified season; otherwise, <c>false</c>.</returns>
        /// <param name="season">Season.</param>
        public static bool CanCreate(Season season)
        {
            return Shell.CurrentUser.IsAdmin || !season.IsSample;
        }

        /// <summary>
        /// Sets the parent season of the player.
        /// </summary>
        /// <param name="season">Season.</param>
        public void Populate(Season season)
        {
            this.Season = season;
        }

        /// <summary>
        /// Read a Player at the specified location.
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public static async Task<Player> Read(string uniqueId)
        {
            return await DXModel.Read<Player>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// Updates the root object.
        /// </summary>
        /// <returns>The root.</returns>
        /// <param name="root">Root.</param>
        public async Task UpdateRoot(Root root)
        {
            this.Root = root;
            await Update("Root");
        }

        /// <summary>
        /// Delete the specified Player. If remove is true, the player is also
        /// removed from its parent collection.
        /// </summary>
        /// <returns>The delete.</returns>
        /// <param name="remove">Remove from the parent collection.</param>
        public override async Task Delete(bool remove = false)
        {
            // Season must be set before removing. The entry is found through UID equality.
            if (remove) this.Season.Players.Remove(this);
            await base.Delete(false);
        }
    }
}
