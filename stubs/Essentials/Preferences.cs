// Stand-in for Xamarin.Essentials Preferences: the app's preferences kept in a JSON file in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stubs;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Host.DataFolder, "preferences.json");

        static Dictionary<string, JToken> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JToken>()
                : new Dictionary<string, JToken>();
        }

        static T Read<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        // A null value removes the key, as on the phone.
        static void Write(string key, object value)
        {
            lock (gate)
            {
                var all = Load();
                if (value == null)
                {
                    all.Remove(key);
                }
                else
                {
                    all[key] = JToken.FromObject(value);
                }
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all, Formatting.Indented));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        // Kept as DateTime.ToBinary, as the phone does.
        public static DateTime Get(string key, DateTime defaultValue) => DateTime.FromBinary(Read(key, defaultValue.ToBinary()));

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value);

        public static void Set(string key, bool value) => Write(key, value);

        public static void Set(string key, DateTime value) => Write(key, value.ToBinary());
    }
}
