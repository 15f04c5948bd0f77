using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>
    /// The season the analysis tests share, in the program run in-process: three players, a drill "Serve" with
    /// the metrics Touches, Serve Percent and Pass Rating, a coach, a statistician, a venue, an event with
    /// them, and two activities of the drill. The first is started and ended from its card with stats recorded
    /// through the models as the record screen stores them (the group's player list can't be picked on the
    /// screen yet); the second is started and ended with none. Season Home shows at the end.
    /// </summary>
    public static class AnalyzeSeason
    {
        static readonly string[] Setup = AppRun.NewSeason.Concat(new[]
        {
            "tap Roster", "wait 1",
            "tap Add New Player", "type \"First name\" Ann", "type \"Last name\" Adams", "type \"Jersey number\" 3", "tap SAVE", "wait 1",
            "tap Add New Player", "type \"First name\" Bea", "type \"Last name\" Brown", "type \"Jersey number\" 7", "tap SAVE", "wait 1",
            "tap Add New Player", "type \"First name\" Cat", "type \"Last name\" Cole", "type \"Jersey number\" 9", "tap SAVE", "wait 1",
            "tap back", "wait 1", "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Serving", "type Name Serve",
            "tap add", "wait 1", "tap Touches", "wait 1", "tap add", "wait 1", "tap Serve Percent", "wait 1",
            "tap add", "wait 1", "tap Pass Rating", "wait 1", "tap SAVE", "wait 1", "tap back", "wait 1",
            "tap Coaches", "wait 1", "tap Add New Coach", "wait 1", "pick Type Head Coach", "type \"First name\" Kim",
            "type \"Last name\" Kent", "tap SAVE", "wait 1", "tap back", "wait 1",
            "tap Statisticians", "wait 1", "tap Add New Statistician", "wait 1", "pick Type Volunteer", "type \"First name\" Sam",
            "type \"Last name\" Stone", "tap SAVE", "wait 1", "tap back", "wait 1",
            "tap Venues", "wait 1", "tap Add New Venue", "wait 1", "type Name Main Gym", "tap SAVE", "wait 1", "tap back", "wait 1",
            "tap Events", "wait 1", "tap Add New Event", "wait 1", "pick Coach Kim Kent", "pick Statistician Sam Stone",
            "pick Venue Main Gym", "tap SAVE", "wait 1", "tap event", "wait 1",
            "tap Add New Activity", "wait 1", "pick Template Serve", "tap SAVE", "wait 1",
            "tap Add New Activity", "wait 1", "pick Template Serve", "tap SAVE", "wait 1",
            "tap START", "wait 2"
        }).ToArray();

        static readonly Lazy<bool> ready = new Lazy<bool>(() =>
        {
            InProcess.Touch(Setup);
            Task recorded = InProcess.Run(Record);
            Assert.True(recorded.IsCompletedSuccessfully, recorded.Exception?.ToString());
            InProcess.Touch("tap stop", "wait 1", "tap END", "wait 2", "tap START", "wait 2", "tap stop", "wait 1", "tap END", "wait 2",
                "tap Season Home", "wait 1");
            return true;
        });

        public static void Ready() => _ = ready.Value;

        static Season Season => Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0];

        static async Task Record()
        {
            Activity activity = Season.Events[0].Activities.Single(a => a.IsInProgress);
            Group group = activity.Groups[0];
            group.SetPlayers(Season.GetPlayers());
            await activity.UpdateGroups();

            async Task Tap(string player, string metric, float value)
            {
                var stat = new Stat
                {
                    Value = value, GroupId = group.UniqueId, PlayerId = Season.GetPlayerByName(player).UniqueId,
                    MetricId = activity.Drill.Metrics.Single(m => m.Name == metric).UniqueId
                };
                stat.Populate(activity);
                activity.Stats.Add(stat);
                await stat.Create();
            }

            await Tap("Ann Adams", "Touches", 1); await Tap("Ann Adams", "Touches", 1); await Tap("Bea Brown", "Touches", 1);
            // Serve Percent: 0 is a success, 1 an error
            await Tap("Ann Adams", "Serve Percent", 0); await Tap("Ann Adams", "Serve Percent", 0); await Tap("Ann Adams", "Serve Percent", 1);
            await Tap("Bea Brown", "Serve Percent", 0);
            await Tap("Ann Adams", "Pass Rating", 3); await Tap("Ann Adams", "Pass Rating", 2); await Tap("Bea Brown", "Pass Rating", 1);
        }

        /// <summary>Taps ANALYZE after the commands, returns the screen, and closes the analysis with back.</summary>
        public static string Analyze(params string[] commands)
        {
            string screen = InProcess.Touch(commands.Concat(new[] { "tap ANALYZE", "wait 1", "screen" }).ToArray());
            InProcess.Touch("tap back", "wait 1");
            return screen;
        }

        /// <summary>Analyze on the card with this title among the page's cards, as its button does.</summary>
        public static string AnalyzeCard(string page, string title, int index = 0)
        {
            InProcess.Touch("tap " + page, "wait 1");
            InProcess.Run(() =>
            {
                var card = Tree(Shell.Instance).OfType<CardSmall>().Where(c => c.Title == title).ElementAt(index);
                card.AnalyzeTapped(card);
                return 0;
            });
            return InProcess.Touch("wait 1", "screen");
        }

        static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        /// <summary>The cells of the first column with this header after the table's title: its rows, then the totals row.</summary>
        public static string Column(string screen, string table, string header)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            int start = lines.IndexOf($"DXLabel \"{table}\"");
            int at = lines.FindIndex(Math.Max(start, 0), l => l == $"Label \"{header}\" [tap]");
            Assert.True(start >= 0 && at >= 0, $"no column {header} in {table}:\n{screen}");
            var cells = lines.Skip(at + 1).TakeWhile(l => Regex.IsMatch(l, "^Label \".*\"$")).Select(l => l.Substring(7, l.Length - 8));
            return string.Join(" | ", cells);
        }
    }

    [Collection(InProcess.Collection)]
    public class AnalyzeTests
    {
        public AnalyzeTests()
        {
            AnalyzeSeason.Ready();
        }

        static string Column(string screen, string table, string header) => AnalyzeSeason.Column(screen, table, header);

        [Fact]
        public void ActivityShowsATablePerMetricWithItsTotalsRowAndSortsByAColumn()
        {
            string screen = InProcess.Touch("tap Events", "wait 1", "tap event", "wait 1", "tap ANALYZE", "wait 1", "screen");
            string sorted = InProcess.Touch("tap COUNT", "screen");
            InProcess.Touch("tap back", "wait 1", "tap Season Home", "wait 1");

            Assert.Contains("DXLabel \"Activity\"", screen);
            Assert.Equal("Ann Adams | Bea Brown | Cat Cole | TOTAL", Column(screen, "Touches", "PLAYER"));
            Assert.Equal("2 | 1 | 0 | 3", Column(screen, "Touches", "COUNT"));
            Assert.Equal("1 | 0 | 0 | 1", Column(screen, "Serve Percent", "ERR"));
            Assert.Equal("66.7% | 100.0% | 0.0% | 75.0%", Column(screen, "Serve Percent", "SUCCESS %"));
            Assert.Equal("0 | 1 | 0 | 1", Column(screen, "Pass Rating", "1"));
            Assert.Equal("2.5 | 1.0 | 0.0 | 2.0", Column(screen, "Pass Rating", "AVERAGE"));
            Assert.DoesNotContain("exception", screen);

            // Sorting by a column orders the players; the totals row stays at the bottom
            Assert.Equal("Cat Cole | Bea Brown | Ann Adams | TOTAL", Column(sorted, "Touches", "PLAYER"));
            Assert.Equal("0 | 1 | 2 | 3", Column(sorted, "Touches", "COUNT"));
        }
    }
}
