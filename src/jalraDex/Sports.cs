/*
 * Looks up categories and metric definitions for each sport. Init must run first: it stores the
 * string table, creates the metric cache and builds the fixed General and Other items. A team's
 * category list combines entries found in the string table under "<sport>.category", the fixed
 * items and the team's own categories. Metric lists are built once per sport and then cached.
 */
using System.Collections.Generic;
using System.Linq;
using TorvoVik.Data;
using TorvoVik.Utils;

namespace jalraDex
{
    public static class Sports
    {
        public const string BasketballKey = "basketball";
        public const string VolleyballKey = "volleyball";

        /// <summary>
        /// Keys of the two fixed categories that every sport offers. Other is the selector value
        /// that DrillForm watches for.
        /// </summary>
        public const string General = "_general";
        public const string Other = "zzz_other";

        static Dictionary<string, string> stringTable;

        static Dictionary<string, List<Metric>> metricTable;
        static DXListItem generalCategory;
        static DXListItem otherCategory;

        public static void Init(Dictionary<string, string> table)
        {
            Sports.stringTable = table;
            metricTable = new Dictionary<string, List<Metric>>();
            generalCategory = new DXListItem(General, DXString.Get("category.general"));
            otherCategory = new DXListItem(Other, DXString.Get("category.other"));
        }

        public static List<DXListItem> GetCategories(Team team)
        {
            List<DXListItem> items = DXString.GetLookupList(stringTable, GetCategoryKey(team.Sport));
            items.Insert(0, generalCategory);
            items.Add(otherCategory);
            // The team's own categories join the list before sorting, so they appear mixed among
            // the built-in ones.
            items.AddRange(team.Categories);

            // The result is sorted by key, not by display text.
            return items.OrderBy(kv => kv.Key).ToList();
        }

        public static string GetCategory(Season season, string key)
        {
            string sport = season.Sport;

            // Try server lookup
            string value = key switch
            {
                // Static categories
                General => generalCategory.Value,
                Other => otherCategory.Value,
                _ => DXString.GetLookupValue(stringTable, GetCategoryKey(sport), key),
            };

            // Try local lookup
            value ??= season.Team.GetCategory(key);

            return value;
        }

        static string GetCategoryKey(string sport)
        {
            // "basketball" gives "basketball.category".
            return sport + ".category";
        }
             

        public static List<Metric> GetMetrics(string sport)
        {
            // Create on first access
            if (!metricTable.ContainsKey(sport))
            {
                metricTable.Add(sport, CreateMetrics(sport));
            }

            return metricTable[sport];
        }          

        static List<Metric> CreateMetrics(string sport)
        {
            // An unknown sport gets an empty list, which is cached like any other.
            return sport switch
            {
                "volleyball" => Volleyball.CreateMetrics(),
                "basketball" => Basketball.CreateMetrics(),
                _ => new List<Metric>(),
            };
        }

        public static string GetMetricField(string key, string field)
        {
            // A key "volleyball.hit.efficiency" with the field "label2" reads
            // "volleyball.hit.efficiency.label2".
            return DXString.Get(stringTable, $"{key}.{field}");
        }
    }
}
