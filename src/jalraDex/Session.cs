using System;
using Plugin.CloudFirestore;
using TorvoVik.Data.Model;
using TorvoVik.Utils;

namespace jalraDex
{
    /// <summary>
    /// A session stores basic info about a user's installation of the app.
    /// This can be used for analytics, support, and to evaluate performance
    /// and stability.
    /// </summary>
    public class Session : DXModel
    {
        /// <summary>
        /// Each login adds a new document to this collection. The session is only queued on the
        /// caller's batch.
        /// </summary>
        private const string CollectionKey = "Sessions";

        /// <summary>
        /// Gets or sets the app version.
        /// </summary>
        /// <value>The app version.</value>
        public string AppVersion { get; set; }

        /// <summary>
        /// Gets or sets the device platform.
        /// </summary>
        /// <value>The platform.</value>
        public string Platform { get; set; }

        /// <summary>
        /// Gets or sets the device idiom.
        /// </summary>
        /// <value>The idiom.</value>
        public string Idiom { get; set; }

        /// <summary>
        /// Gets or sets the device model.
        /// </summary>
        /// <value>The model.</value>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the device manufacturer.
        /// </summary>
        /// <value>The manufacturer.</value>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the OS version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the screen width at initial launch.
        /// </summary>
        public int ScreenWd { get; set; }

        /// <summary>
        /// Gets or sets the screen height at initial launch.
        /// </summary>
        public int ScreenHt { get; set; }

        /// <summary>
        /// Gets or sets the user unique identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public string UserId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:jalraDex.Session"/> class.
        /// </summary>
        public Session() : base()
        {
            BaseCollectionKey = CollectionKey;
        }

        /// <summary>
        /// Creates the specified batch.
        /// </summary>
        /// <param name="batch">Batch.</param>
        /// <param name="userId">User identifier.</param>
        public static void Create(IWriteBatch batch, string userId)
        {
            // The app version is fixed in code, so it must be changed here for each release.
            Session session = new Session()
            {
                AppVersion = App.AppVersion,
                Platform = DXDevice.Platform,
                Idiom = DXDevice.Idiom,
                Model = DXDevice.Model,
                Manufacturer = DXDevice.Manufacturer,
                DeviceName = DXDevice.Name,
                Version = DXDevice.VersionString,
                ScreenWd = (int)DXDevice.ScreenWd(true),
                ScreenHt = (int)DXDevice.ScreenHt(true),
                UserId = userId
            };
            session.Create(batch);
        }
    }
}
