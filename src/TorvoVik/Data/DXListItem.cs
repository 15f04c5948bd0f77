/*
 * A key/value list entry that Firestore can map; Index and Data are marked [Ignored] so they stay
 * local. Equality and hash codes use Key alone, while DistinctByValue filters by Value instead.
 */
using System.Collections.Generic;
using Plugin.CloudFirestore.Attributes;

namespace TorvoVik.Data
{
    public class DXListItem
    {
        public string Key { get; set; }
        public virtual string Value { get; set; }

        [Ignored] public int Index { get; set; }
        [Ignored] public object Data { get; set; }

        public DXListItem()
        {
        }

        public DXListItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// A null object or one of another type is never equal to an item.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as DXListItem;
            return (item != null) && item.Key.Equals(Key);
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        /// <summary>
        /// Keeps the first item for each value, in input order, and each check scans the results so
        /// far. For example, values a, b, a, null, null give a, b, null, null, because Contains
        /// skips items whose Value is null.
        /// </summary>
        public static List<DXListItem> DistinctByValue(List<DXListItem> items)
        {
            var results = new List<DXListItem>();
            foreach (var result in items)
                if (!Contains(results, result.Value))
                    results.Add(result);
            return results;
        }

        static bool Contains(List<DXListItem> items, string value)
        {
            foreach (var item in items)
                if (item.Value != null)
                    if (item.Value == value)
                        return true;

            return false;
        }
    }
}
