/*
 * Builds one shared season in the in-process app and checks the analysis screens against the stats
 * recorded in it. AnalyzeSeason drives the app with text commands through InProcess.Touch to
 * create the roster, a drill, staff, a venue, an event and two activities, then records ten stats
 * through the models; a Lazy makes that setup run once per process. Each AnalyzeTests instance
 * calls Ready first, which signs the season's user back in if another test left someone else
 * signed in. Tests open analysis screens by taps or a card's handler, read table columns from the
 * screen dump with Column, and return to Season Home so the next test starts there.
 */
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
        /// <summary>
        /// Takes AppRun.NewSeason without as many leading commands as AppRun.SignUp has, because
        /// InProcess.NewUser makes the user, then appends this file's commands. The final "tap
        /// START" starts one of the two new activities, which Record then finds as the only one in
        /// progress.
        /// </summary>
        static readonly string[] Setup = AppRun.NewSeason.Skip(AppRun.SignUp.Length).Concat(new[]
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

        /// <summary>
        /// Runs the whole setup on first use of Value. With this constructor a Lazy is thread-safe
        /// and caches an exception, so a failed setup fails every later test the same way instead
        /// of building a second season.
        /// </summary>
        static readonly Lazy<bool> ready = new Lazy<bool>(() =>
        {
            // Every command after this runs as this user, whose email Ready compares against to
            // decide whether to sign back in.
            InProcess.NewUser("analyze@example.com");
            InProcess.Touch(Setup);
            // Record must have finished by the time Run returns: the assert accepts only a task
            // already completed successfully, and on failure it reports the task's exception.
            Task recorded = InProcess.Run(Record);
            Assert.True(recorded.IsCompletedSuccessfully, recorded.Exception?.ToString());
            // Stops and ends the recorded activity, then starts, stops and ends the second one
            // with no stats, which is the card AnalyzeCard later opens with index 1.
            InProcess.Touch("tap stop", "wait 1", "tap END", "wait 2", "tap START", "wait 2", "tap stop", "wait 1", "tap END", "wait 2",
                "tap Season Home", "wait 1");
            return true;
        });

        /// <summary>Sets the season up once; signs its user in again, on Season Home, where another test signed in another.</summary>
        public static void Ready()
        {
            // On first use IsValueCreated is false, so no sign-in is attempted; the taps below
            // then walk from the account list down to the season's home page.
            if (ready.IsValueCreated && InProcess.Run(() => Shell.CurrentUser?.Username) != "analyze@example.com")
            {
                InProcess.SignOut();
                InProcess.Touch("tap USE EXISTING ACCOUNT", "type Email analyze@example.com", "type Password Secret123!", "tap SIGN IN", "wait 1",
                    "tap Riverside Club", "wait 1", "tap Riverside 16s", "wait 1", "tap Fall 2026", "wait 1");
            }
            // Forces the one-time setup; after the first call this only reads the cached true.
            _ = ready.Value;
        }

        /// <summary>
        /// Assumes the user owns a single organization, team and season, as the setup makes, and
        /// always takes the first of each.
        /// </summary>
        static Season Season => Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0];

        /// <summary>
        /// Puts every season player into the in-progress activity's first group and saves the
        /// groups before recording, since each stat carries that group's id.
        /// </summary>
        static async Task Record()
        {
            Activity activity = Season.Events[0].Activities.Single(a => a.IsInProgress);
            Group group = activity.Groups[0];
            group.SetPlayers(Season.GetPlayers());
            await activity.UpdateGroups();

            // Builds a stat from the names of a player and a metric, resolving their ids; Single
            // throws if the drill has no metric of that name or more than one.
            async Task Tap(string player, string metric, float value)
            {
                var stat = new Stat
                {
                    Value = value, GroupId = group.UniqueId, PlayerId = Season.GetPlayerByName(player).UniqueId,
                    MetricId = activity.Drill.Metrics.Single(m => m.Name == metric).UniqueId
                };
                // Populate runs before the stat joins the activity's list and is saved with
                // Create.
                stat.Populate(activity);
                activity.Stats.Add(stat);
                await stat.Create();
            }

            // Touches: Ann gets 2 and Bea 1, total 3.
            await Tap("Ann Adams", "Touches", 1); await Tap("Ann Adams", "Touches", 1); await Tap("Bea Brown", "Touches", 1);
            // Serve Percent: 0 is a success, 1 an error
            await Tap("Ann Adams", "Serve Percent", 0); await Tap("Ann Adams", "Serve Percent", 0); await Tap("Ann Adams", "Serve Percent", 1);
            // Serve Percent: Ann 2 successes and 1 error (66.7%), Bea 1 success (100%), so 3 of 4
            // overall is 75.0%.
            await Tap("Bea Brown", "Serve Percent", 0);
            // Pass Rating: Ann (3+2)/2 = 2.5, Bea 1.0, and over all three stats (3+2+1)/3 = 2.0;
            // ten stats in all.
            await Tap("Ann Adams", "Pass Rating", 3); await Tap("Ann Adams", "Pass Rating", 2); await Tap("Bea Brown", "Pass Rating", 1);
        }

        /// <summary>Taps ANALYZE after the commands, returns the screen, and closes the analysis with back.</summary>
        public static string Analyze(params string[] commands)
        {
            // The screen is captured before going back, so it shows the analysis and the caller is
            // left on the page the commands reached.
            string screen = InProcess.Touch(commands.Concat(new[] { "tap ANALYZE", "wait 1", "screen" }).ToArray());
            InProcess.Touch("tap back", "wait 1");
            return screen;
        }

        /// <summary>After the commands, Analyze on a card with this title (the index-th), as its button does; returns the screen.</summary>
        public static string AnalyzeCard(string title, int index, params string[] commands)
        {
            // The analysis is left open; callers tap back afterwards.
            InProcess.Touch(commands);
            InProcess.Run(() =>
            {
                // Walks the visual tree from the shell and picks the index-th card with this
                // title; ElementAt throws if fewer cards match.
                var card = Tree(Shell.Instance).OfType<CardSmall>().Where(c => c.Title == title).ElementAt(index);
                // Calls the card's own handler with the card as sender instead of tapping a
                // button, and the lambda returns 0 only so InProcess.Run has a value to return.
                card.AnalyzeTapped(card);
                return 0;
            });
            return InProcess.Touch("wait 1", "screen");
        }

        /// <summary>
        /// Collects labels in the depth-first, parent-before-children order of Tree, which is the
        /// order the grid tests compare against.
        /// </summary>
        public static List<Label> Labels(Element element) => Tree(element).OfType<Label>().ToList();

        /// <summary>
        /// Yields the element itself, then each logical child's subtree in turn.
        /// </summary>
        static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        /// <summary>The cells of the first column with this header after the table's title: its rows, then the totals row.</summary>
        public static string Column(string screen, string table, string header)
        {
            // Works on the text screen dump, one element per trimmed line.
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            // Finds the table by its title line, for example DXLabel "Touches".
            int start = lines.IndexOf($"DXLabel \"{table}\"");
            // Searches for the tappable header only from the table's title on, so the same header
            // in an earlier table is skipped; Math.Max keeps FindIndex from throwing when the
            // title is missing, leaving the assert to fail with the whole screen.
            int at = lines.FindIndex(Math.Max(start, 0), l => l == $"Label \"{header}\" [tap]");
            Assert.True(start >= 0 && at >= 0, $"no column {header} in {table}:\n{screen}");
            // Takes the plain Label lines that follow the header until the first line of another
            // kind, then strips the 7 characters of Label and its opening quote and the closing
            // quote: Label "2" becomes 2.
            var cells = lines.Skip(at + 1).TakeWhile(l => Regex.IsMatch(l, "^Label \".*\"$")).Select(l => l.Substring(7, l.Length - 8));
            return string.Join(" | ", cells);
        }
    }

    /// <summary>
    /// Shares the in-process collection, so these tests run one at a time with the others in it and
    /// never race on the one app and season.
    /// </summary>
    [Collection(InProcess.Collection)]
    public class AnalyzeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Ready runs before every test.
        /// </summary>
        public AnalyzeTests()
        {
            AnalyzeSeason.Ready();
        }

        static string Column(string screen, string table, string header) => AnalyzeSeason.Column(screen, table, header);

        [Fact]
        public void ActivityShowsATablePerMetricWithItsTotalsRowAndSortsByAColumn()
        {
            // Opens the analysis of the event itself, whose tables cover both activities; only the
            // first has stats.
            string screen = InProcess.Touch("tap Events", "wait 1", "tap event", "wait 1", "tap ANALYZE", "wait 1", "screen");
            // Tapping COUNT sorts ascending by count: Cat 0, Bea 1, Ann 2.
            string sorted = InProcess.Touch("tap COUNT", "screen");
            // Goes back to Season Home, where every test expects to start.
            InProcess.Touch("tap back", "wait 1", "tap Season Home", "wait 1");

            Assert.Contains("DXLabel \"Activity\"", screen);
            Assert.Equal("Ann Adams | Bea Brown | Cat Cole | TOTAL", Column(screen, "Touches", "PLAYER"));
            Assert.Equal("2 | 1 | 0 | 3", Column(screen, "Touches", "COUNT"));
            Assert.Equal("1 | 0 | 0 | 1", Column(screen, "Serve Percent", "ERR"));
            Assert.Equal("66.7% | 100.0% | 0.0% | 75.0%", Column(screen, "Serve Percent", "SUCCESS %"));
            // The column headed 1 counts ratings equal to 1: only Bea's.
            Assert.Equal("0 | 1 | 0 | 1", Column(screen, "Pass Rating", "1"));
            Assert.Equal("2.5 | 1.0 | 0.0 | 2.0", Column(screen, "Pass Rating", "AVERAGE"));
            Assert.DoesNotContain("exception", screen);

            // Sorting by a column orders the players; the totals row stays at the bottom
            Assert.Equal("Cat Cole | Bea Brown | Ann Adams | TOTAL", Column(sorted, "Touches", "PLAYER"));
            Assert.Equal("0 | 1 | 2 | 3", Column(sorted, "Touches", "COUNT"));
        }

        [Fact]
        public void SavedGroupGathersTheStatsOfTheActivitiesMadeFromIt()
        {
            (int unused, int used) = InProcess.Run(async () =>
            {
                // The group is only populated, never saved, so it joins the season for this run
                // alone.
                Season season = Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0];
                var group = new Group();
                group.Populate(season);
                // No activity lists the new group's id yet, so it gathers nothing.
                int unused = (await group.BuildData(new AnalyzeData())).Stats.Count;
                Activity activity = season.Events[0].Activities.First(a => a.Stats.Count > 0);
                // Linking the group to the activity with stats brings in all ten of its stats: 3
                // Touches, 4 Serve Percent and 3 Pass Rating.
                activity.GroupTemplateIds.Add(group.UniqueId);
                int used = (await group.BuildData(new AnalyzeData())).Stats.Count;
                // Unlinks the group so later tests see the activity as it was.
                activity.GroupTemplateIds.Remove(group.UniqueId);
                return (unused, used);
            }).GetAwaiter().GetResult();

            Assert.Equal(0, unused);
            Assert.Equal(10, used);
        }

        [Fact]
        public void ActivityWithoutStatsShowsNoStatsFoundAndExportsWithoutTables()
        {
            // Index 1 takes the second Serve card, the activity ended with no stats.
            string screen = AnalyzeSeason.AnalyzeCard("Serve", 1, "tap Events", "wait 1", "tap event", "wait 1");
            // Exports the empty report by email; the OK tapped afterwards dismisses the success
            // message.
            string export = InProcess.Touch("tap more", "wait 1", "tap Export", "wait 1", "type \"Please enter\" empty@example.com",
                "tap OK", "wait 3", "screen");
            InProcess.Touch("tap OK", "wait 1", "tap back", "wait 1", "tap Season Home", "wait 1");

            Assert.Contains("DXLabel \"No Stats Found\"", screen);
            Assert.DoesNotContain("GridHeader", screen);
            Assert.Contains("Your Activity report has been successfully emailed.", export);
            // ExportTests.Mails holds the messages sent; the attachment name starts with
            // jalradex_activity_.
            Assert.Contains(ExportTests.Mails(), m => m.Contains("empty@example.com") && m.Contains("jalradex_activity_"));
        }

        [Fact]
        public void SeasonTeamAndOrganizationAddUpTheirSeasons()
        {
            var screens = new Dictionary<string, string>
            {
                ["Season"] = AnalyzeSeason.Analyze("tap Fall 2026", "wait 1"),
                ["Team"] = AnalyzeSeason.Analyze("tap Riverside 16s", "wait 1"),
                ["Organization"] = AnalyzeSeason.Analyze("tap Riverside Club", "wait 1"),
            };
            // Each Analyze leaves the app on the page it tapped to, so these taps walk back down
            // to the season's home page.
            InProcess.Touch("tap Riverside Club", "wait 1", "tap Riverside 16s", "wait 1", "tap Fall 2026", "wait 1");

            foreach (var (scope, screen) in screens)
            {
                Assert.Contains($"DXLabel \"{scope}\"", screen);
                // All three scopes contain only this one season, so they show the same numbers as
                // the activity.
                Assert.Equal("2 | 1 | 0 | 3", Column(screen, "Touches", "COUNT"));
                Assert.Equal("2.5 | 1.0 | 0.0 | 2.0", Column(screen, "Pass Rating", "AVERAGE"));
            }
        }

        [Fact]
        public void EventCoachStatisticianAndVenueAddUpTheirEvents()
        {
            var screens = new Dictionary<string, string>();
            foreach (var (scope, page) in new[] { ("Event", "Events"), ("Coach", "Coaches"), ("Statistician", "Statisticians"), ("Venue", "Venues") })
            {
                // Starts from Season Home each time, since Analyze leaves the app on the list page
                // it tapped.
                screens[scope] = AnalyzeSeason.Analyze("tap Season Home", "wait 1", "tap " + page, "wait 1");
            }
            InProcess.Touch("tap Season Home", "wait 1");

            foreach (var (scope, screen) in screens)
            {
                Assert.Contains($"DXLabel \"{scope}\"", screen);
                Assert.Equal("Ann Adams | Bea Brown | Cat Cole | TOTAL", Column(screen, "Touches", "PLAYER"));
                Assert.Equal("66.7% | 100.0% | 0.0% | 75.0%", Column(screen, "Serve Percent", "SUCCESS %"));
            }
        }

        [Fact]
        public void DrillPlayerAndMetricGatherTheirStatsFromTheSeason()
        {
            // Drill, roster and metrics list each analyze their first item; the drill has all of
            // the event's stats.
            string drill = AnalyzeSeason.Analyze("tap Season Home", "wait 1", "tap Drills", "wait 1");
            string player = AnalyzeSeason.Analyze("tap Season Home", "wait 1", "tap Roster", "wait 1");
            // Index 0 takes the first card titled Touches on the Metrics page; its analysis stays
            // open until the back tap below.
            string metric = AnalyzeSeason.AnalyzeCard("Touches", 0, "tap Season Home", "wait 1", "tap Metrics", "wait 1");
            InProcess.Touch("tap back", "wait 1", "tap Season Home", "wait 1");

            Assert.Contains("DXLabel \"Drill\"", drill);
            Assert.Equal("2 | 1 | 0 | 3", Column(drill, "Touches", "COUNT"));
            // The first player on the roster, alone with the totals row
            Assert.Contains("DXLabel \"Player\"", player);
            // The roster analysis covers Ann alone, so her total equals her own average, 2.5.
            Assert.Equal("Ann Adams | TOTAL", Column(player, "Pass Rating", "PLAYER"));
            Assert.Equal("2.5 | 2.5", Column(player, "Pass Rating", "AVERAGE"));
            // One table, of the players with stats of the metric
            Assert.Contains("DXLabel \"Metric\"", metric);
            Assert.Equal("Ann Adams | Bea Brown | TOTAL", Column(metric, "Touches", "PLAYER"));
            // Only the part of the dump from AnalyzeForm on is checked, since the metric names can
            // appear elsewhere on the screen.
            Assert.DoesNotContain("Serve Percent", metric.Substring(metric.IndexOf("AnalyzeForm")));
        }

        [Fact]
        public void AveragesShowTheDecimalDigitsOfTheSettings()
        {
            // Raises the setting by one with +, and the - after the analysis restores it for the
            // other tests; averages then show two decimal places.
            InProcess.Touch("tap more", "wait 1", "tap Settings", "wait 1", "tap +", "tap close", "wait 1");
            string screen = AnalyzeSeason.Analyze("tap Events", "wait 1", "tap event", "wait 1");
            InProcess.Touch("tap Season Home", "wait 1", "tap more", "wait 1", "tap Settings", "wait 1", "tap -", "tap close", "wait 1");

            Assert.Equal("2.50 | 1.00 | 0.00 | 2.00", Column(screen, "Pass Rating", "AVERAGE"));
        }

        [Fact]
        public void TotalsRowAddsTheListedPlayersStatsOfTheMetricLeavingOutResets()
        {
            // Builds a grid straight from hand-made AnalyzeData, with no screen involved.
            string cells = InProcess.Run(() =>
            {
                Season season = Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0];
                Metric touches = season.Drills[0].Metrics.Single(m => m.Name == "Touches");
                Metric serve = season.Drills[0].Metrics.Single(m => m.Name == "Serve Percent");
                Player ann = season.GetPlayerByName("Ann Adams"), bea = season.GetPlayerByName("Bea Brown"), cat = season.GetPlayerByName("Cat Cole");
                // Only Bea and Ann are listed, so Cat's stat of 4 and Ann's Serve Percent stat
                // must stay out of the totals.
                var data = new AnalyzeData { Metric = touches, Players = { bea, ann } };
                data.Stats.AddRange(new[]
                {
                    new Stat { Player = ann, Metric = touches, Value = 1 },
                    new Stat { Player = ann, Metric = touches, Value = 2 },
                    new Stat { Player = bea, Metric = touches, Value = Stat.ResetValue, IsReset = true },
                    new Stat { Player = cat, Metric = touches, Value = 4 },
                    new Stat { Player = ann, Metric = serve, Value = 0 },
                });
                // Init fills the grid from the data alone; the labels are read back with a star
                // for bold.
                var grid = new PluginCountAddGrid();
                grid.Init(data);
                var labels = AnalyzeSeason.Labels(grid);
                return string.Join(" | ", labels.Select(l => l.Text + (l.FontAttributes == FontAttributes.Bold ? "*" : "")));
            });

            // Player column, then COUNT and TOTAL; the totals row (and the total column) bold
            Assert.Equal("PLAYER* | Ann Adams | Bea Brown | TOTAL* | COUNT* | 2 | 0 | 2* | TOTAL* | 3* | 0* | 3*", cells);
        }

        [Fact]
        public void MeasureRowsWithoutValuesShowNoMinOrMaxSeeds()
        {
            string cells = InProcess.Run(() =>
            {
                Season season = Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0];
                Player ann = season.GetPlayerByName("Ann Adams"), bea = season.GetPlayerByName("Bea Brown");
                // A fresh metric in short units, not one from the drill.
                var metric = new Metric { Units = Metric.UnitsShort };
                var data = new AnalyzeData { Metric = metric, Players = { ann, bea } };
                data.Stats.Add(new Stat { Player = ann, Metric = metric, Value = 150 });
                // The same data goes through all three measure grids, and each Init is followed at
                // once by reading its labels.
                var grids = new PluginGrid[] { new PluginMeasureWeightGrid(), new PluginMeasureHeightGrid(), new PluginMeasureLengthGrid() };
                return string.Join("\n", grids.Select(grid =>
                {
                    grid.Init(data);
                    return string.Join(" | ", AnalyzeSeason.Labels(grid).Select(l => l.Text));
                }));
            });

            // Weight, height and length: Bea, with no value, shows 0 as MIN and MAX
            Assert.All(cells.Split('\n'), line => Assert.Matches(@"MIN \| 150(\.0)? \| 0(\.0)? \| 150(\.0)? \| MAX \| 150(\.0)? \| 0(\.0)? \|", line));
        }
    }
}
