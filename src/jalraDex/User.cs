using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using TorvoVik;
using TorvoVik.Data;
using TorvoVik.Utils;
using TorvoVik.Data.Model;

namespace jalraDex
{
    // A user must have an organization to create teams.
    // A user must have a team to create seasons.
    // A user must have a season to create players.

    /// <summary>
    /// Represents a user in the app.
    /// </summary>
    public class User : DXImageModel
    {
        private const string CollectionKey = "Users";

        /// <summary>
        /// The current data version. The property MUST not be
        /// included in the Firestore schema.
        /// </summary>
        public const byte DataVersion = 2;

        /// <summary>
        /// The data version of grandfathered users.
        /// </summary>
        public const byte Grandfathered = 1;

        /// <summary>
        /// Indicates whether the user is an admin.
        /// This is not saved to storage so this field
        /// is always false unless explicitly set.
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// The data version. Not all users have this because
        /// it was added after the fact, so it is nullable.
        /// </summary>
        public byte? Version { get; set; }

        /// <summary>
        /// The user's unique name. Case-insensitive comparison is required.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// The user's first name.
        /// </summary>
        /// <value>The name of the first.</value>
        public string FirstName { get; set; }

        /// <summary>
        /// The user's last name.
        /// </summary>
        /// <value>The name of the last.</value>
        public string LastName { get; set; }

        /// <summary>
        /// Indicates if the user wants to receive email updates.
        /// Note that by law, a service notification is required
        /// that cannot be suppressed.
        /// </summary>
        /// <value><c>true</c> if newsletter; otherwise, <c>false</c>.</value>
        public bool Newsletter { get; set; }

        /// <summary>
        /// The timestamp of the last time that the user logged in.
        /// </summary>
        /// <value>The last login.</value>
        public DateTimeOffset? LastLogin { get; set; }

        /// <summary>
        /// The user's Firebase authentication UID.
        /// </summary>
        /// <value>The auth identifier.</value>
        public string AuthId { get; set; }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public Settings Settings { get; set; }

        /// <summary>
        /// Gets or sets the keys of the help items the user has seen.
        /// </summary>
        /// <value>The help.</value>
        public IList<string> Help { get; set; }

        /// <summary>
        /// Gets or sets the trial started timestamp.
        /// </summary>
        /// <value>The trial started at.</value>
        public DateTimeOffset? TrialStarted { get; set; }

        /// <summary>
        /// Gets or sets the list of purchases by the user.
        /// </summary>
        /// <value>The purchases.</value>
        public IList<Purchase> Purchases { get; set; }

        /// <summary>
        /// Gets the full name (first and last) of the user.
        /// </summary>
        /// <value>The full name.</value>
        [Ignored]
        public string FullName { get { return FirstName + " " + LastName; } }

        /// <summary>
        /// Gets the organizations owned by this user.
        /// </summary>
        /// <value>The organizations.</value>
        [Ignored]
        public List<Organization> Organizations { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:jalraDex.User"/> class.
        /// </summary>
        public User() : base()
        {
            BaseCollectionKey = CollectionKey;
            Help = new List<string>();
            Purchases = new List<Purchase>();
            IsAdmin = false;
        }

        /// <summary>
        /// Compares one object to another for equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            User u = obj as User;
            // Equality goes by Username, compared case-insensitively, as is GetHashCode.
            return (u != null && StringComparer.OrdinalIgnoreCase.Equals(u.Username, Username));
        }

        /// <summary>
        /// Gets the hash code for the object.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Username ?? string.Empty);
        }

        /// <summary>
        /// Logins the user. This call creates the batch, passes it to the
        /// methods that need it, and then commits it.
        /// </summary>
        public async Task Login()
        {
            // LastLogin and the new Session are written in one batch, so both land in storage or
            // neither does.
            var batch = DXData.StartBatch();
            UpdateLogin(batch);
            // The session is tied to UniqueId, so the user must already have an id before Login is
            // called.
            Session.Create(batch, UniqueId);
            await DXData.CommitBatch(batch);

            // The user id is remembered only after the batch commits. If the commit throws, no
            // launch user is recorded.
            DXPreferences.Set("launch.user", UniqueId);
            // Populate runs after the commit, so the organization tree is read with the login
            // already stored.
            await Populate();

            // Pending purchases are handled only on Android, and only after the user's data is
            // loaded.
            if (DXDevice.IsAndroid)
            {
                // The engine records to the current user, which the launch sets only after Login.
                Shell.CurrentUser = this;
                await PurchaseEngine.HandlePending();
            }
        }

        public static void Logout()
        {
            // Logout clears the current user along with the stored launch user, launch path and
            // organization scope. Leaving any one of these set would restore stale state on the
            // next launch.
            Shell.CurrentUser = null;
            DXPreferences.Set("launch.user", null);
            DXPreferences.Set("launch.path", null);
            DXPreferences.Set("scope.org", null);
        }

        /// <summary>
        /// Reads all nested objects in the user.
        /// </summary>
        public async Task Populate()
        {
            // Organizations is replaced wholesale. Each organization gets its back-reference to
            // this user before its own Populate, so teams and seasons below can reach the owner.
            Organizations = await ReadAllOrganizations();
            foreach (Organization o in Organizations)
            {
                // The list can hold null entries, so every loop over Organizations skips them.
                if (o == null) continue;
                o.User = this;
                await o.Populate();
            }
        }

        /// <summary>
        /// Gets the number of organizations, excluding sample and debug data.
        /// </summary>
        public int GetOrganizationCount()
        {
            // Sample and debug organizations are not counted. Only the ones the user actually owns
            // count.
            int count = 0;
            foreach (Organization o in Organizations)
            {
                if (o != null && !o.IsSample && !o.IsDebug) count++;
            }
            return count;
        }

        /// <summary>
        /// Gets the organization.
        /// </summary>
        /// <returns>The organization.</returns>
        /// <param name="uniqueId">Unique identifier.</param>
        public Organization GetOrganization(string uniqueId)
        {
            // This lambda does not skip null entries, unlike the loops. It returns null when no id
            // matches, and it throws if Populate has not run yet.
            return Organizations.Find(o => o.UniqueId == uniqueId);
        }

        /// <summary>
        /// Gets the organization by name.
        /// </summary>
        /// <returns>The organization by name.</returns>
        /// <param name="name">Name.</param>
        public Organization GetOrganizationByName(string name)
        {
            // Names are compared in canonical form, so differences that ToCanonical removes do not
            // make two names distinct. OrganizationForm relies on this for its uniqueness check.
            string match = name.ToCanonical(true);
            foreach (Organization o in Organizations)
            {
                if (o == null) continue;
                string on = o.Name.ToCanonical(true);
                if (match.Equals(on)) return o;
            }
            return null;
        }


        /// <summary>
        /// Reads the user.
        /// </summary>
        /// <returns>The read.</returns>
        /// <param name="uniqueId">Identifier.</param>
        public static async Task<User> Read(string uniqueId)
        {
            // The cached current user is returned without a read when its id matches. Note that
            // this returns the in-memory object, not fresh storage data.
            User user = Shell.CurrentUser;
            if (user != null && user.UniqueId.Equals(uniqueId)) return user;

            return await DXModel.Read<User>(CollectionKey, uniqueId);
        }

        /// <summary>
        /// Reads by username.
        /// </summary>
        /// <returns>The by username.</returns>
        /// <param name="username">Username.</param>
        public static async Task<User> ReadByUsername(string username)
        {
            User user = Shell.CurrentUser;
            // This matches the current user without regard to case, following the rule that
            // usernames compare case-insensitively. The storage query below matches on the exact
            // field value.
            if (user != null && user.Username.CompareInsensitive(username)) return user;

            return await DXModel.Read<User>(CollectionKey, "Username", username);
        }

        /// <summary>
        /// Reads the user by unique auth id.
        /// </summary>
        /// <returns>The by auth.</returns>
        /// <param name="authId">Identifier.</param>
        public static async Task<User> ReadByAuth(string authId)
        {
            return await DXModel.Read<User>(CollectionKey, "AuthId", authId);
        }

        /// <summary>
        /// Reads all organizations owned by the user.
        /// </summary>
        /// <returns>The read.</returns>
        private async Task<List<Organization>> ReadAllOrganizations()
        {
            // Order is debug, then sample, then owned. Owned organizations already in the list are
            // skipped, so each organization appears once.
            List<Organization> orgs = new List<Organization>();

            // If the user is admin, they can see debug organizations
            if (IsAdmin)
            {
                orgs.AddRange(await Organization.ReadDebug());
            }

            // If the user has sample enabled, they can see sample organizations
            if (Settings.GeneralSample)
            {
                orgs.AddRange(await Organization.ReadSample());
            }

            // All other organizations
            IEnumerable<Organization> list = await Organization.ReadOwned(UniqueId);
            foreach (Organization o in list)
            {
                if (o == null) continue;
                // Contains uses Organization.Equals, so duplicates are detected by UniqueId.
                if (orgs.Contains(o)) continue; // paranoid that we did not double-add it
                orgs.Add(o);
            }
            return orgs;
        }

        /// <summary>
        /// Updates the login time in storage.
        /// </summary>
        public void UpdateLogin(IWriteBatch batch)
        {
            // This only queues the write on the caller's batch. Nothing is saved until the batch
            // is committed.
            LastLogin = DXUtils.Now();
            Update(batch, "LastLogin", LastLogin);
        }

        /// <summary>
        /// Updates the trial timestamp.
        /// </summary>
        public async Task UpdateTrial()
        {
            // This uses local time with its offset, unlike LastLogin, which uses DXUtils.Now().
            TrialStarted = DateTimeOffset.Now;
            await Update("TrialStarted");
        }

        /// <summary>
        /// Updates the purchase collection.
        /// </summary>
        /// <returns>The purchase.</returns>
        /// <param name="purchase">Purchase.</param>
        public async Task UpdatePurchase(Purchase purchase)
        {
            // A purchase already in the list is not added twice, but the whole list is written
            // back to storage either way.
            if (!Purchases.Contains(purchase)) Purchases.Add(purchase);
            await Update("Purchases");
        }

        /// <summary>
        /// Updates the user settings.
        /// </summary>
        public async Task UpdateSettings()
        {
            await Update("Settings");
        }

        /// <summary>
        /// Updates the user settings.
        /// </summary>
        /// <returns>The settings.</returns>
        /// <param name="batch">Batch.</param>
        public void UpdateSettings(IWriteBatch batch)
        {
            Update(batch, "Settings", Settings);
        }

        /// <summary>
        /// Updates the help collection.
        /// </summary>
        /// <returns>The help.</returns>
        /// <param name="key">Key.</param>
        public async Task UpdateHelp(string key)
        {
            // Keys are kept unique. Repeat calls only rewrite the Help field.
            if (!Help.Contains(key)) Help.Add(key);
            await Update("Help");
        }
    }
}
