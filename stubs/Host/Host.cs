// Stand-in for the phone this app runs on: the settings that say where the app's data folder, the mail outbox, the
// stored files' URL and the local copies of web videos are, and the state that the touch-screen commands set (a photo
// to hand back, offline).
using System;
using System.Collections.Generic;
using System.IO;

namespace Stubs
{
    public static class Host
    {
        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static string Home => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

        /// <summary>The app's data folder (JALRADEX_DATA, default ~/.jalradex/data).</summary>
        public static string DataFolder => Directory.CreateDirectory(Setting("JALRADEX_DATA", Path.Combine(Home, ".jalradex", "data"))).FullName;

        /// <summary>The mail outbox (JALRADEX_OUTBOX, default ~/.jalradex/outbox).</summary>
        public static string Outbox => Directory.CreateDirectory(Setting("JALRADEX_OUTBOX", Path.Combine(Home, ".jalradex", "outbox"))).FullName;

        /// <summary>Where the app fetches stored files from (JALRADEX_STORAGE_URL, default the storage folder in the data folder as a file:// URL).</summary>
        public static string StorageUrl => Setting("JALRADEX_STORAGE_URL", new Uri(Path.Combine(DataFolder, "storage") + "/").AbsoluteUri);

        /// <summary>
        /// Where web videos are played from, as the web is out of reach here: a video at a web address plays from the
        /// file of the same name in this folder (JALRADEX_VIDEOS, default the data folder's videos/).
        /// </summary>
        public static string VideoFolder => Setting("JALRADEX_VIDEOS", Path.Combine(DataFolder, "videos"));

        /// <summary>The image file that `photo PATH` gave the host; null when none.</summary>
        public static string PhotoPath;

        /// <summary>Set by `offline on|off`.</summary>
        public static bool Offline;

        /// <summary>Popups that are open over the page, in the order they opened.</summary>
        public static readonly List<Xamarin.Forms.View> Popups = new List<Xamarin.Forms.View>();

        /// <summary>Called for each element as the headless platform starts rendering it (renderers hook in here).</summary>
        public static Action<Xamarin.Forms.VisualElement> ElementShown;

        /// <summary>The `back` command: the current activity's back button.</summary>
        public static Action Back;
    }

    /// <summary>A stand-in selector that the `pick FIELD ITEM` command can choose in.</summary>
    public interface IPickTarget
    {
        /// <summary>Its own label, hint or title, if it has one.</summary>
        string Hint { get; }
        IList<string> Items { get; }
        void Pick(int index);
    }
}
