/*
 * Checks the drill builder end to end. AppRun scripts create a season and build drills, and the
 * tests read the screen dumps and the Drills collection file to confirm what was saved and in what
 * metric order. DrillBuilderListTests works on the builder's list control directly in the shared
 * in-process program: it moves and swipes rows and checks the callbacks. Inside walks an element's
 * logical tree, and the player list tests use it as well.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Syncfusion.ListView.XForms;
using TorvoVik.UI.Control.List;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    public class DrillTests
    {
        [Fact]
        public void ADrillIsBuiltFromTheSeasonsMetricsAndPreviewedButNotSavedWithoutThemOrAName()
        {
            using var app = new AppRun();
            // SAVE is tapped three times. The first has a name but no metrics, and the second has
            // metrics but a cleared name. Only the third, after the name is retyped and the
            // preview is closed, stores the drill. The single tap on + raises the group count to
            // 2, and the duration picker sets 20 minutes.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Serving", "type Name Serve Drill", "tap +",
                "tap 0:10", "wait 1", "pick minute 20", "tap OK", "wait 1", "tap SAVE", "wait 1", "screen",
                "tap add", "wait 1", "tap Serve Rating", "wait 1", "tap add", "wait 1", "tap Assists", "wait 1",
                "type Name \"\"", "tap SAVE", "wait 1", "screen", "type Name Serve Drill", "tap preview", "wait 1", "screen", "tap outside", "tap SAVE", "wait 1"
            }).ToArray());

            // Without metrics, then without a name, Save does nothing: the form is still there
            int noMetrics = output.IndexOf("> screen"), noName = output.IndexOf("> screen", noMetrics + 1);
            // Each slice runs from one screen dump to the next, so the form title found in it
            // belongs to that dump alone.
            Assert.Contains("\"New Drill\"", output.Substring(noMetrics, noName - noMetrics));
            Assert.Contains("\"New Drill\"", output.Substring(noName, output.LastIndexOf("> screen") - noName));
            // The preview shows the sample player with the drill's metrics
            string preview = output.Substring(output.LastIndexOf("> screen"));
            Assert.Contains("DrillBuilderPreview", preview);
            Assert.Contains("\"Jane\"", preview);
            Assert.Contains("PluginRatingRangeView", preview);
            Assert.Contains("PluginCountAddView", preview);
            // No step of the script, including the refused saves and the preview, may throw.
            Assert.DoesNotContain("unhandled exception", output);

            // The Drills file is a JSON object keyed by record id. Single proves that only one
            // drill was written despite the refused saves, and the property value holds its
            // fields.
            var drill = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(app.Data, "firestore", "Drills.json"))).Properties().Single().Value;
            Assert.Equal("Serve Drill", (string)drill["Name"]);
            Assert.Equal(2, (int)drill["GroupCount"]);
            Assert.Equal(20, (int)drill["Duration"]);
            // MetricIds keep the order in which the metrics were added: serve rating first, then
            // assists.
            Assert.Equal(new[] { "volleyball.serve.rating", "volleyball.set.assist" }, drill["MetricIds"].Select(m => (string)m));
            // A further screen dump on the same app shows the drills page with its count label.
            Assert.Contains("\"1 Drill\"", app.Run("screen"));
        }

        [Fact]
        public void MetricsDraggedInTheBuilderAreSavedInTheirNewOrder()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Serving", "type Name Serve Drill",
                "tap add", "wait 1", "tap Serve Rating", "wait 1", "tap add", "wait 1", "tap Assists", "wait 1", "tap add", "wait 1", "tap Digs", "wait 1",
                "drag Digs to Serve Rating", "tap Add New Drill", "tap SAVE", "wait 1", "tap EDIT", "wait 1", "screen"
            }).ToArray());

            // The page under the open form takes no tap
            Assert.Contains("tap: \"Add New Drill\" is covered", output);
            // Digs was added last and dragged onto Serve Rating, so it must come first on the
            // reopened form, with the other two after it in their added order.
            string reopened = output.Substring(output.LastIndexOf("> screen"));
            Assert.True(reopened.IndexOf("\"Digs\"") < reopened.IndexOf("\"Serve Rating\"") && reopened.IndexOf("\"Serve Rating\"") < reopened.IndexOf("\"Assists\""));
            // CardPageRun.Store returns the stored collection JSON. The saved ids follow the
            // dragged order, not the order in which the metrics were added.
            var drill = JObject.Parse(CardPageRun.Store(app, "Drills")).Properties().Single().Value;
            Assert.Equal(new[] { "volleyball.defense.dig", "volleyball.serve.rating", "volleyball.set.assist" }, drill["MetricIds"].Select(m => (string)m));
        }

        [Fact]
        public void ASavedDrillsMetricsDraggedThenAddedToKeepTheirNewOrder()
        {
            using var app = new AppRun();
            // The drill is saved with two metrics, then reopened and reordered by dragging Assists
            // onto Serve Rating. Only then is a third metric added, so the drag must survive a
            // later addition and a second save.
            app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Other", "type Category Footwork", "type Name Serve Drill",
                "tap add", "wait 1", "tap Serve Rating", "wait 1", "tap add", "wait 1", "tap Assists", "wait 1", "tap SAVE", "wait 1",
                "tap EDIT", "wait 1", "drag Assists to Serve Rating", "tap add", "wait 1", "tap Digs", "wait 1", "tap SAVE", "wait 1"
            }).ToArray());

            var drill = JObject.Parse(CardPageRun.Store(app, "Drills")).Properties().Single().Value;
            // The added metric goes after the reordered pair.
            Assert.Equal(new[] { "volleyball.set.assist", "volleyball.serve.rating", "volleyball.defense.dig" }, drill["MetricIds"].Select(m => (string)m));
            // A typed new category is the drill's own
            Assert.Equal("footwork", (string)drill["Category"]);
        }
    }

    [Collection(InProcess.Collection)]
    public class DrillBuilderListTests
    {
        /// <summary>
        /// Yields every logical descendant of element, depth first, each before its own children.
        /// The element itself is not included.
        /// </summary>
        internal static IEnumerable<Element> Inside(Element element) =>
            element.LogicalChildren.SelectMany(child => new[] { child }.Concat(Inside(child)));

        [Fact]
        public void MetricsAreReorderedByDragAndRemovedBySwipeUnlessReadOnly()
        {
            InProcess.Run(() =>
            {
                var season = new Season { Team = new Team { Sport = "volleyball", Organization = new Organization() } };
                var first = new Metric { Name = "First", Category = "general", Type = "count", Template = "add", Season = season };
                var second = new Metric { Name = "Second", Category = "general", Type = "count", Template = "add", Season = season };
                int reordered = 0;
                Metric deleted = null;
                // The callbacks record a count of reorder events and the last metric deleted.
                // Init(false) makes the list editable, while the builder further down gets
                // Init(true).
                var builder = new DrillBuilderList { RowHt = 60, Reordered = () => reordered++, Deleted = m => deleted = m };
                builder.Init(false);
                builder.SetItems(new List<Metric> { first, second });

                var list = (SfListView)builder.Content;
                // Moving row 0 to index 1 swaps the two metrics, fires Reordered once and changes
                // the order GetItems returns.
                list.MoveItem(0, 1);
                Assert.Equal(1, reordered);
                Assert.Equal(new[] { second, first }, builder.GetItems());

                // After the move, index 1 holds first, so swiping that row and invoking the delete
                // control found in the list's tree must report first.
                list.SwipeItem(1);
                Inside(list).OfType<DXListDelete>().Single().Deleted();
                Assert.Same(first, deleted);

                var readOnly = new DrillBuilderList { RowHt = 60 };
                readOnly.Init(true);
                readOnly.SetItems(new List<Metric> { first });
                ((SfListView)readOnly.Content).SwipeItem(0);
                // The read-only list shows no delete control after a swipe, and its MoveItem
                // reports false.
                Assert.Empty(Inside(readOnly).OfType<DXListDelete>());
                Assert.False(((SfListView)readOnly.Content).MoveItem(0, 0));
                return 0;
            });
        }
    }
}
