/*
 * Builds three identifiers for a metric's plugin from its type and template: a class name, a
 * resource key and a localized label. Each overload that takes a Metric forwards the metric's Type
 * and Template to the string version.
 */
using System;
using TorvoVik.Utils;

namespace jalraDex
{
    public static class Plugin
    {
        public const string CountKey = "count";
        public const string DistanceKey = "distance";
        public const string MeasureKey = "measure";
        public const string PercentKey = "percent";
        public const string PointKey = "point";
        public const string RatingKey = "rating";
        public const string TimeKey = "time";
     
        public static string GetClass(Metric metric)
        {
            return GetClass(metric.Type, metric.Template);
        }

        public static string GetClass(string type, string template)
        {
            // Type "count" with template "addSub" gives "PluginCountAddSub", the shared prefix of
            // the matching Entry and View classes.
            return "Plugin" + type.ToFirstUpper() + template.ToFirstUpper();
        }

        // Returns the key of the Plugin.
        public static string GetKey(Metric metric)
        {
            return GetKey(metric.Type, metric.Template);
        }

        public static string GetKey(string type, string template)
        {
            // Type "count" with template "addSub" gives "plugin.count.addSub".
            return $"plugin.{type}.{template}";
        }

        // Returns the localized label of the Plugin.
        public static string GetLabel(Metric metric)
        {
            return GetLabel(metric.Type, metric.Template);
        }

        public static string GetLabel(string type, string template)
        {
            // The template name is looked up under a group that includes the type, so the same
            // template can have a different label for each type.
            string typeName = DXString.GetLookupValue("plugin", type);
            string templateName = DXString.GetLookupValue($"plugin.{type}", template);
            return typeName + "- " + templateName;
        }
    }
}
