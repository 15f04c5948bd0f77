// Stand-in for MonkeyCache.FileStore (a file cache library): one JSON file per key under
// Host.DataFolder/cache/<ApplicationId>, holding the key, its expiry and the data; expired entries are not handed out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MonkeyCache.FileStore
{
    public sealed class Barrel
    {
        public static string ApplicationId { get; set; }

        public static Barrel Current { get; } = new Barrel();

        static string Folder => Directory.CreateDirectory(Path.Combine(Stubs.Host.DataFolder, "cache", ApplicationId ?? "")).FullName;

        static string FileOf(string key)
        {
            return Path.Combine(Folder, Uri.EscapeDataString(key) + ".json");
        }

        static JObject Entry(string file)
        {
            if (!File.Exists(file))
                return null;
            var entry = JObject.Parse(File.ReadAllText(file));
            return entry.Value<DateTime>("expires") > DateTime.UtcNow ? entry : null;
        }

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var entry = new JObject
            {
                ["key"] = key,
                ["expires"] = DateTime.UtcNow + expireIn,
                ["data"] = JsonConvert.SerializeObject(data)
            };
            var file = FileOf(key);
            File.WriteAllText(file + ".tmp", entry.ToString());
            File.Move(file + ".tmp", file, true);
        }

        /// <summary>
        /// An expired entry gives default here, unlike MonkeyCache, which still returns expired
        /// data and leaves the check to IsExpired.
        /// </summary>
        public T Get<T>(string key)
        {
            var entry = Entry(FileOf(key));
            return entry == null ? default : JsonConvert.DeserializeObject<T>(entry.Value<string>("data"));
        }

        public IEnumerable<string> GetKeys()
        {
            return Directory.GetFiles(Folder, "*.json").Select(Entry).Where(e => e != null).Select(e => e.Value<string>("key")).ToList();
        }

        public void Empty(params string[] key)
        {
            foreach (var k in key)
                File.Delete(FileOf(k));
        }
    }
}
