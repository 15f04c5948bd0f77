using System;
using System.Collections.Generic;

using TorvoVik.Data;

namespace TorvoVik.Utils
{
    /// <summary>
    /// The interface text table. Values may hold the insert markers "[]", "{}" and "()", filled in
    /// that order by the inserts of Get. Lookup lists are the entries "key.0", "key.1", ... whose
    /// values read "id|Text".
    /// </summary>
    public static class DXString
    {
        private static readonly string[] markers = { "[]", "{}", "()" };

        private static Dictionary<string, string> table = new Dictionary<string, string>();

        // Shown where a value is empty
        public static string emptyStr => Get("record.metric.empty");

        public static void Init(Dictionary<string, string> strings)
        {
            // The dictionary is kept by reference, so later changes to it show in every lookup.
            table = strings;
        }

        public static string Get(string key)
        {
            return Get(table, key);
        }

        public static string Get(Dictionary<string, string> strings, string key)
        {
            // A missing key returns the key itself, so untranslated text shows its key; a null key
            // returns null.
            return (key != null) && strings.TryGetValue(key, out string value) ? value : key;
        }

        public static string Get(string key, params object[] inserts)
        {
            string str = Get(key);

            // Each marker is filled once, at its first occurrence, and inserts past the third are
            // ignored. A missing marker skips its insert without shifting the rest: "[] of ()"
            // with (3, 7, 10) gives "3 of 10".
            for (int i = 0; (i < markers.Length) && (inserts != null) && (i < inserts.Length); i++)
            {
                int index = str.IndexOf(markers[i], StringComparison.Ordinal);

                if (index >= 0)
                    str = str.Substring(0, index) + inserts[i] + str.Substring(index + markers[i].Length);
            }

            return str;
        }

        public static string GetUpper(string key)
        {
            return Get(key)?.ToUpper();
        }

        // "3 Players", "1 Player"
        public static string GetCount(string key, int count)
        {
            // Only a count of exactly 1 takes the singular, so 0 reads "0 Players".
            return $"{count} {Get(key + (count == 1 ? ".singular" : ".plural"))}";
        }

        public static List<DXListItem> GetLookupList(string baseKey)
        {
            return GetLookupList(table, baseKey);
        }

        public static List<DXListItem> GetLookupList(Dictionary<string, string> strings, string baseKey)
        {
            var list = new List<DXListItem>();

            // The list stops at the first missing index, so with no "key.2" an entry "key.3" is
            // never read.
            for (int i = 0; strings.TryGetValue($"{baseKey}.{i}", out string value); i++)
            {
                // Splitting into at most two parts lets the text itself contain '|'; with no '|',
                // the id doubles as the text.
                string[] parts = value.Split('|', 2);
                list.Add(new DXListItem(parts[0], parts.Length > 1 ? parts[1] : parts[0]) { Index = i });
            }

            return list;
        }

        public static DXListItem GetLookupItem(string baseKey, string key)
        {
            // The list is rebuilt from the table on every call; the result is null when no entry
            // has this id.
            return GetLookupList(baseKey).Find(item => item.Key == key);
        }

        public static int? GetLookupIndex(string baseKey, string key)
        {
            return GetLookupItem(baseKey, key)?.Index;
        }

        public static string GetLookupValue(string baseKey, string key)
        {
            return GetLookupItem(baseKey, key)?.Value;
        }

        public static string GetLookupValue(Dictionary<string, string> strings, string baseKey, string key)
        {
            return GetLookupList(strings, baseKey).Find(item => item.Key == key)?.Value;
        }
    }
}
