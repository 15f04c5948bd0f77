/*
 * Creates metrics through the Metrics page of a new season and reads them back from Metrics.json.
 * The tests check the stored settings, the previews, the validation messages, the read-only
 * built-in metrics and a delete that a drill blocks. NewMetric builds the command list for one
 * metric. Custom narrows the stored file to the metrics not flagged internal, which are the ones
 * these scripts created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace jalraDex.Tests
{
    public class MetricTests
    {
        /// <summary>
        /// Extra settings go between the template pick and the preview, and the preview is closed
        /// with a tap outside before SAVE. For example NewMetric("Length", "Measure", "Length",
        /// "pick Units Inches") yields 14 commands: seven to fill the form, the one setting, and
        /// six to preview and save.
        /// </summary>
        static string[] NewMetric(string name, string type, string template, params string[] settings) => new[]
        {
            "tap Add New Metric", "wait 1", "pick Category Serving", $"type Name \"{name}\"", $"type \"Short name\" \"{name}\"",
            $"pick Type {type}", $"pick Template {template}"
        }.Concat(settings).Concat(new[] { "tap preview", "wait 1", "screen", "tap outside", "tap SAVE", "wait 1" }).ToArray();

        /// <summary>
        /// Metrics.json is one object whose property values are the metrics. Dropping those with
        /// IsInternal true leaves the ones the script added.
        /// </summary>
        static List<JObject> Custom(AppRun app) =>
            JObject.Parse(File.ReadAllText(Path.Combine(app.Data, "firestore", "Metrics.json"))).Properties()
                .Select(p => (JObject)p.Value).Where(m => !(bool)m["IsInternal"]).ToList();

        [Fact]
        public void AMetricOfEachTypeAndTemplateKeepsItsSettingsAndPreviews()
        {
            using var app = new AppRun();
            // Sixteen metrics, one per type and template pair, are all added in the same season
            // before one final screen.
            var script = AppRun.NewSeason.Concat(new[] { "tap Metrics", "wait 1" })
                .Concat(NewMetric("Count Add", "Count", "Add")).Concat(NewMetric("Count AddSub", "Count", "Add/Subtract"))
                .Concat(NewMetric("Length", "Measure", "Length", "pick Units Inches"))
                .Concat(NewMetric("Height", "Measure", "Height", "pick Units Feet"))
                .Concat(NewMetric("Weight", "Measure", "Weight")).Concat(NewMetric("Speed", "Measure", "Speed"))
                .Concat(NewMetric("Distance", "Measure", "Distance", "pick Units Yards"))
                .Concat(NewMetric("Success", "Percent", "Success")).Concat(NewMetric("Error", "Percent", "Error"))
                .Concat(NewMetric("Conversion", "Percent", "Conversion", "type \"Conversion label\" KILL"))
                .Concat(NewMetric("Efficiency", "Percent", "Efficiency", "type label EFF"))
                .Concat(NewMetric("Point Add", "Points", "Add"))
                .Concat(NewMetric("Point AddSub", "Points", "Add/Subtract"))
                .Concat(NewMetric("PlusMinus", "Rating", "+/-")).Concat(NewMetric("Range", "Rating", "Range"))
                .Concat(NewMetric("Stopwatch", "Time", "Stopwatch"))
                .Append("screen");
            string output = app.Run(script.ToArray());

            // Each preview and save must also pass without an unhandled exception printed.
            Assert.DoesNotContain("unhandled exception", output);
            // Each preview showed the plugin's own view
            foreach (var view in new[] { "CountAdd", "CountAddSub", "MeasureLength", "MeasureHeight", "MeasureWeight", "MeasureSpeed",
                "MeasureDistance", "PercentSuccess", "PercentError", "PercentConvert", "PercentEfficiency", "PointAdd", "PointAddSub",
                "RatingPlusMinus", "RatingRange", "TimeStopwatch" })
                Assert.Contains($"Plugin{view}View", output);

            // Keys are the names, which the script keeps distinct. A repeated name would make
            // ToDictionary throw.
            var metrics = Custom(app).ToDictionary(m => (string)m["Name"]);
            Assert.Equal(16, metrics.Count);
            // Type and Template are joined with a dot, so the "Add/Subtract" pick must be stored
            // as count.addSub.
            Assert.Equal("count.addSub", $"{metrics["Count AddSub"]["Type"]}.{metrics["Count AddSub"]["Template"]}");
            // The Inches pick is stored as "short" and the Feet pick as "long".
            Assert.Equal("short", (string)metrics["Length"]["Units"]);
            Assert.Equal("long", (string)metrics["Height"]["Units"]);
            Assert.Equal("KILL", (string)metrics["Conversion"]["Label2"]);
            Assert.Equal("EFF", (string)metrics["Efficiency"]["Label2"]);
            // Metrics given no settings keep their defaults. Point Add starts at 0 with a step of
            // 1, and Range tops out at 4.
            Assert.Equal(0f, (float)metrics["Point Add"]["StartValue"]);
            Assert.Equal(1f, (float)metrics["Point Add"]["Step"]);
            Assert.Equal(4f, (float)metrics["Range"]["MaxValue"]);

            // The list count takes in the sixteen new metrics along with those already there, 28
            // in all.
            Assert.Contains("\"28 Metrics\"", app.Run("screen"));
        }

        [Fact]
        public void ARatingRangeWithMaxNotAboveMinShowsItsMessageThenSavesWhenCorrected()
        {
            using var app = new AppRun();
            // The first save with the maximum not above the minimum raises the message, and OK
            // closes it. The later taps correct the range to 1 and 4, as the asserts check.
            // Tapping 2 in the preview must show an average of 2.0.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Metrics", "wait 1", "tap Add New Metric", "wait 1", "pick Category Serving", "type Name Pass Quality",
                "type \"Short name\" PQ", "tap SAVE", "wait 1", "pick Type Rating", "pick Template Range",
                "tap 0", "tap 4", "tap check_circle", "wait 1", "tap SAVE", "wait 1", "screen", "tap OK",
                "tap 4", "tap 1", "tap check_circle", "wait 1", "tap preview", "wait 1", "tap 2", "screen", "tap outside", "tap SAVE", "wait 1"
            }).ToArray());

            Assert.Contains("The maximum value must be greater than the minimum value.", output);
            Assert.Contains("\"AVG 2.0\"", output);
            Assert.DoesNotContain("unhandled exception", output);
            var metric = Assert.Single(Custom(app));
            Assert.Equal(1f, (float)metric["MinValue"]);
            Assert.Equal(4f, (float)metric["MaxValue"]);
        }

        [Fact]
        public void BuiltInMetricsAreReadOnlyAndAMetricInADrillCantBeDeleted()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Metrics", "wait 1", "tap EDIT", "wait 1", "screen", "tap CANCEL", "wait 1"
            }).Concat(NewMetric("Aces", "Count", "Add")).Concat(new[]
            {
                "tap back", "wait 1", "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Serving",
                "type Name Ace Drill", "tap add", "wait 1", "tap Aces", "wait 1", "tap SAVE", "wait 1", "tap back", "wait 1",
                "tap Metrics", "wait 1", "tap EDIT", "wait 1", "tap DELETE", "wait 1", "screen"
            }).ToArray());

            // The first screen dump follows EDIT on a built-in metric. Cutting at "> tap CANCEL"
            // keeps only that form, which must offer neither SAVE nor DELETE.
            string builtIn = output.Substring(output.IndexOf("> screen"));
            builtIn = builtIn.Substring(0, builtIn.IndexOf("> tap CANCEL"));
            Assert.Contains("\"Points- Add\"", builtIn);
            Assert.DoesNotContain("\"SAVE\"", builtIn);
            Assert.DoesNotContain("\"DELETE\"", builtIn);
            // Aces is added to 'Ace Drill' before its DELETE is tapped, so only the refusal shows,
            // and Single confirms the metric is still stored.
            Assert.Contains("This metric cannot be deleted because it's used in drill 'Ace Drill'.", output);
            Assert.Single(Custom(app));
        }

        [Fact]
        public void AMetricRefusedOnceStillFollowsItsTypeChange()
        {
            using var app = new AppRun();
            // After the refused save and its OK, the type and template change to Count and Add.
            // The second save must store those, not the Rating Range picked first.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Metrics", "wait 1", "tap Add New Metric", "wait 1", "pick Category Serving", "type Name Pass Quality",
                "type \"Short name\" PQ", "pick Type Rating", "pick Template Range", "tap 0", "tap 4", "tap check_circle", "wait 1",
                "tap SAVE", "wait 1", "screen", "tap OK", "pick Type Count", "pick Template Add", "tap SAVE", "wait 1"
            }).ToArray());

            Assert.Contains("The maximum value must be greater than the minimum value.", output);
            Assert.DoesNotContain("Exception", output);
            var metric = Assert.Single(Custom(app));
            Assert.Equal("count.add", $"{metric["Type"]}.{metric["Template"]}");
        }

        [Fact]
        public void AMetricInATypedNewCategoryIsFiledUnderIt()
        {
            using var app = new AppRun();
            // Picking Other lets a category be typed. It must be stored lowercased, and the list
            // shows it uppercased.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Metrics", "wait 1", "tap Add New Metric", "wait 1", "pick Category Other", "type Category Footwork", "type Name Steps",
                "type \"Short name\" STP", "pick Type Count", "pick Template Add", "tap SAVE", "wait 1", "screen"
            }).ToArray());

            Assert.Equal("footwork", (string)Assert.Single(Custom(app))["Category"]);
            Assert.Contains("\"FOOTWORK\"", output);
        }

        [Fact]
        public void AStopwatchPreviewCounts()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Metrics", "wait 1", "tap Add New Metric", "wait 1", "pick Category Serving", "type Name Clock", "type \"Short name\" CLK",
                "pick Type Time", "pick Template Stopwatch", "tap preview", "wait 1", "tap start", "wait 1", "tap stop", "screen"
            }).ToArray());

            // The lazy group skips the indented lines after the view line until a DXLabel reading
            // 0:0X.Y with X from 1 to 9. A one-second wait that shows "0:01.0" matches; "0:00.5"
            // would not.
            Assert.Matches("PluginTimeStopwatchView\n(?: .*\n)*? *DXLabel \"0:0[1-9]\\.[0-9]\"", output);
        }
    }
}
