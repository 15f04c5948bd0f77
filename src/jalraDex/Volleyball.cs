/*
 * Defines the built-in volleyball metrics by category. Each Create method returns new Metric
 * objects tagged with a category, a plugin type and a template. CreateMetrics joins them in the
 * order general, serve, hit, pass, block, set, defense, then gives each one a color. Sports calls
 * CreateMetrics once and caches the result. Label2 is read from the string table while the list is
 * being built.
 */
using System.Collections.Generic;

namespace jalraDex
{
    public static class Volleyball
    {
        /* Type */

        public const string Serving = "serve";
        public const string Hitting = "hit";
        public const string Passing = "pass";
        public const string Blocking = "block";
        public const string Setting = "set";
        public const string Defense = "defense";

        public static List<Metric> CreateMetrics()
        {
            List<Metric> metrics = new();
            metrics.AddRange(CreateGeneral());
            metrics.AddRange(CreateServing());
            metrics.AddRange(CreateHitting());
            metrics.AddRange(CreatePassing());
            metrics.AddRange(CreateBlocking());
            metrics.AddRange(CreateSetting());
            metrics.AddRange(CreateDefense());

            foreach (Metric metric in metrics)
            {
                // Colors are assigned only after the full list is assembled.
                metric.CreateColor();
            }

            return metrics;
        }

        private static string GetKey(string category, string name)
        {
            // Category "hit" with name "efficiency" gives "volleyball.hit.efficiency".
            return $"volleyball.{category}.{name}";
        }

        public static List<Metric> CreateGeneral()
        {
            List<Metric> metrics = new();

            // For General the key becomes "volleyball._general.time", while the UniqueId is
            // written as "volleyball.general.time", so the two differ.
            string key = GetKey(Sports.General, "time");
            metrics.Add(new()
            {
                UniqueId = "volleyball.general.time",
                IsInternal = true,
                ResourceKey = key,
                Category = Sports.General,
                Type = Plugin.TimeKey,
                Template = "stopwatch",
            });

            key = GetKey(Sports.General, "point");
            // A point counter that only adds, one per tap from 0, with HasReset false.
            metrics.Add(new()
            {
                UniqueId = "volleyball.general.point",
                IsInternal = true,
                ResourceKey = key,
                Category = Sports.General,
                Type = Plugin.PointKey,
                Template = "add",
                StartValue = 0,
                Step = 1,
                HasReset = false,
            });

            key = GetKey(Sports.General, "pointSub");
            // The same point counter with the addSub template, so GetClass gives
            // "PluginPointAddSub". Its UniqueId is all lower case, while its resource key says
            // "pointSub".
            metrics.Add(new()
            {
                UniqueId = "volleyball.general.pointsub",
                IsInternal = true,
                ResourceKey = key,
                Category = Sports.General,
                Type = Plugin.PointKey,
                Template = "addSub",
                StartValue = 0,
                Step = 1,
                HasReset = false,
            });

            key = GetKey(Sports.General, "touch");
            // A touch counter adding one per tap from 0.
            metrics.Add(new()
            {
                UniqueId = "volleyball.general.touch",
                IsInternal = true,
                ResourceKey = key,
                Category = Sports.General,
                Type = Plugin.CountKey,
                Template = "add",
                StartValue = 0,
                Step = 1,
            });

            return metrics;
        }

        public static List<Metric> CreateServing()
        {
            List<Metric> metrics = new();

            string key = GetKey(Serving, "percent");
            // A serve success percentage with no start value or step.
            metrics.Add(new()
            {
                UniqueId = "volleyball.serve.percent",
                IsInternal = true,
                ResourceKey = key,
                Category = Serving,
                Type = Plugin.PercentKey,
                Template = "success",
            });

            key = GetKey(Serving, "rating");
            // Serves are rated in whole steps from 0 to 4, which gives five possible values.
            metrics.Add(new()
            {
                UniqueId = "volleyball.serve.rating",
                IsInternal = true,
                ResourceKey = key,
                Category = Serving,
                Type = Plugin.RatingKey,
                Template = "range",
                MinValue = 0,
                MaxValue = 4,
                Step = 1,
            });

            key = GetKey(Serving, "speed");
            // Serve speed is a measure type, so it has no range or step.
            metrics.Add(new()
            {
                UniqueId = "volleyball.serve.speed",
                IsInternal = true,
                ResourceKey = key,
                Category = Serving,
                Type = Plugin.MeasureKey,
                Template = "speed",
            });

            return metrics;
        }

        public static List<Metric> CreateHitting()
        {
            List<Metric> metrics = new();

            string key = GetKey(Hitting, "efficiency");
            // Label2 is fetched while the list is being built, so Sports.Init must already have
            // loaded the string table.
            metrics.Add(new()
            {
                UniqueId = "volleyball.hit.efficiency",
                IsInternal = true,
                ResourceKey = key,
                Category = Hitting,
                Type = Plugin.PercentKey,
                Template = "efficiency",
                Label2 = Sports.GetMetricField(key, "label2")
            });

            return metrics;
        }

        public static List<Metric> CreatePassing()
        {
            List<Metric> metrics = new();

            string key = GetKey(Passing, "rating");
            // Passes are rated in whole steps from 0 to 3, which gives four possible values.
            metrics.Add(new()
            {
                UniqueId = "volleyball.pass.rating",
                IsInternal = true,
                ResourceKey = key,
                Category = Passing,
                Type = Plugin.RatingKey,
                Template = "range",
                MinValue = 0,
                MaxValue = 3,
                Step = 1
            });

            return metrics;
        }

        public static List<Metric> CreateBlocking()
        {
            List<Metric> metrics = new();

            // The category doubles as the name, giving "volleyball.block.block". A step of 0.5
            // lets a block count as half.
            string key = GetKey(Blocking, Blocking);
            metrics.Add(new()
            {
                UniqueId = "volleyball.block.block",
                IsInternal = true,
                ResourceKey = key,
                Category = Blocking,
                Type = Plugin.CountKey,
                Template = "add",
                StartValue = 0,
                Step = 0.5f
            });

            return metrics;
        }

        public static List<Metric> CreateSetting()
        {
            List<Metric> metrics = new();

            string key = GetKey(Setting, "assist");
            // A set assist counter adding one per tap from 0.
            metrics.Add(new()
            {
                UniqueId = "volleyball.set.assist",
                IsInternal = true,
                ResourceKey = key,
                Category = Setting,
                Type = Plugin.CountKey,
                Template = "add",
                StartValue = 0,
                Step = 1
            });

            return metrics;
        }

        public static List<Metric> CreateDefense()
        {
            List<Metric> metrics = new();

            string key = GetKey(Defense, "dig");
            // A defense dig counter adding one per tap from 0.
            metrics.Add(new()
            {
                UniqueId = "volleyball.defense.dig",
                IsInternal = true,
                ResourceKey = key,
                Category = Defense,
                Type = Plugin.CountKey,
                Template = "add",
                StartValue = 0,
                Step = 1
            });

            return metrics;
        }
    }
}
