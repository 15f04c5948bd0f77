/*
 * Drives the app through scripted command strings and checks what it shows and stores while an
 * activity is being recorded. Metric and Setup build the commands that create players, custom
 * metrics, a drill and an activity. Each test appends recording taps and hands the whole list to
 * an AppRun, then reads back the text output and the JSON files under its Data folder through
 * Tile, Stats and Activity. Run calls on the same AppRun happen in order, and a later call starts
 * from the state the earlier one left, as the resume and undo tests need. The clock and grid tests
 * build views directly inside InProcess.Run instead of scripting the app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TorvoVik.Utils;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>
    /// Live recording from an activity card's Start: each plugin family, undo, resume, the group's
    /// players, Card/Popup display, pause and End.
    /// </summary>
    public class RecordingTests
    {
        // A custom metric from the Metrics page: name, short name, type, template and its own fields
        internal static IEnumerable<string> Metric(string name, string shortName, string type, string template, params string[] fields) =>
            new[] { "tap Add New Metric", "pick Category General", $"type Name {name}", $"type \"Short name\" {shortName}",
                $"pick Type {type}", $"pick Template {template}" }.Concat(fields).Append("tap SAVE");

        /// <summary>
        /// After NewSeason: players Ann and Bea, custom metrics, a drill "Everything" holding the given metrics,
        /// an event and a full-roster activity; the activity's card shows START.
        /// </summary>
        internal static string[] Setup(string[] custom, params string[] drillMetrics)
        {
            // Starts from a copy of AppRun.NewSeason, so the shared array is left as it is, and
            // opens Roster for the player loop.
            var commands = new List<string>(AppRun.NewSeason) { "tap Roster" };
            // Ann gets jersey 1 and Bea jersey 2; later checks find them by the names the screen
            // prints, such as "Ann", "Ann Adams" or "A. Adams".
            foreach (var (first, last, number) in new[] { ("Ann", "Adams", 1), ("Bea", "Brown", 2) })
                commands.AddRange(new[] { "tap Add New Player", $"type \"First name\" {first}", $"type \"Last name\" {last}",
                    $"type \"Jersey number\" {number}", "tap SAVE" });
            // Each block leaves its page with tap back before the next page is tapped.
            commands.AddRange(new[] { "tap back", "tap Metrics" });
            // custom may be empty, as in Simple, where the drill uses only metrics the season
            // already offers, such as Points and Touches.
            commands.AddRange(custom);
            commands.AddRange(new[] { "tap back", "tap Drills", "tap Add New Drill", "pick Category General", "type Name Everything" });
            // The drill's metrics are added in the order given, with one "tap add" before each
            // name.
            foreach (var metric in drillMetrics)
                commands.AddRange(new[] { "tap add", $"tap {metric}" });
            // One event is saved with its defaults and opened, and an activity from the Everything
            // template is added for the full roster. Tests that need other groups rewrite this
            // list instead of changing Setup.
            commands.AddRange(new[] { "tap SAVE", "tap back", "tap Events", "tap Add New Event", "tap SAVE",
                "tap event", "tap Add New Activity", "pick Template Everything", "pick \"Group assignment\" Full Roster", "tap SAVE" });
            // Returned as an array so callers can Concat their own taps and a static field can
            // hold it.
            return commands.ToArray();
        }

        /// <summary>
        /// Built once, when the class is first used, and read by several test classes: a drill with
        /// just Points and Touches.
        /// </summary>
        internal static readonly string[] Simple = Setup(new string[0], "Points", "Touches");

        // Taps a button of a metric in Ann's popup (Popup display, the phone's default)
        internal static string[] Ann(string button, string view) => new[] { "tap plus in Ann", $"tap {button} in {view}" };

        /// <summary>
        /// Flattens every Stats.json under firestore/Activities, each an object whose property
        /// values are single stats. Sorting by Created puts them back in tap order, which the
        /// action-sequence checks depend on.
        /// </summary>
        internal static JObject[] Stats(AppRun app) =>
            Directory.GetFiles(Path.Combine(app.Data, "firestore", "Activities"), "Stats.json", SearchOption.AllDirectories)
                .SelectMany(f => JObject.Parse(File.ReadAllText(f)).Properties().Select(p => (JObject)p.Value))
                .OrderBy(s => (DateTime)s["Created"]).ToArray();

        /// <summary>
        /// Single() makes the helper throw unless the store holds exactly one activity, which is
        /// what Setup creates.
        /// </summary>
        internal static JObject Activity(AppRun app) =>
            (JObject)JObject.Parse(File.ReadAllText(Path.Combine(app.Data, "firestore", "Activities.json"))).Properties().Single().Value;

        // The group tile of a plugin, as the first screen in the output prints it: its labels' texts
        internal static string Tile(string output, string plugin)
        {
            // Starts at the first "> screen" marker so earlier output is skipped; with no marker
            // IndexOf gives -1 and Substring throws.
            var screen = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
            // Group 1 captures the indentation of the "{plugin}Group" line; the block is every
            // following line indented deeper, so the tile ends at the first line at the same or a
            // lower depth. No match yields an empty block.
            var block = Regex.Match(screen, $@"\n( *){plugin}Group\n((?:\1 +.*\n)*)").Groups[2].Value;
            // Takes the quoted text of each DXLabel line in the block, in screen order. For
            // example, labels "FT", "NUM", "TTL", "3", "1" become "FT NUM TTL 3 1".
            return string.Join(" ", Regex.Matches(block, "(?m)DXLabel \"(.*)\"$").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void EachPluginFamilyRecordsTotalsAndStoredStats()
        {
            // Nine custom metrics add templates the built-in ones lack; Score's Reset button
            // checkbox is ticked so the reset tap later has a button.
            var custom = Metric("Free Throws", "FT", "Counter", "Add/Subtract")
                .Concat(Metric("Reach", "RCH", "Measure", "Length", "pick Units Feet & inches"))
                .Concat(Metric("Jump", "JMP", "Measure", "Height", "pick Units Inches"))
                .Concat(Metric("Bench", "BEN", "Measure", "Weight"))
                .Concat(Metric("Run", "RUN", "Measure", "Distance", "pick Units Yards"))
                .Concat(Metric("Serve Errors", "SRE", "Percent", "Error %"))
                .Concat(Metric("Aces", "ACE", "Percent", "Conversion %", "type \"Conversion label\" ACE"))
                .Concat(Metric("Hustle", "HUS", "Rating", "+/-"))
                .Concat(Metric("Score", "SCR", "Points", "Add/Subtract", "tap [ ] in Reset button")).ToArray();
            // The AppRun is disposed when the method ends.
            using var app = new AppRun();
            // The drill holds sixteen metrics. The first Weight entry is 150, and the second
            // clears three digits to enter 200. The final block taps Touches again and then undoes
            // it, which leaves Touches at 1.
            var output = app.Run(Setup(custom, "Touches", "Free Throws", "Reach", "Jump", "Bench", "Run", "Serve Speed", "Serve Percent",
                    "Serve Errors", "Aces", "Hitting Efficiency", "Points", "Score", "Pass Rating", "Hustle", "Stopwatch")
                .Concat(new[] { "tap START", "wait 1" })
                .Concat(Ann("plus", "PluginCountAddView"))
                .Concat(Ann("plus", "PluginCountAddSubView")).Concat(Ann("plus", "PluginCountAddSubView")).Concat(Ann("minus", "PluginCountAddSubView"))
                .Concat(Ann("measure", "PluginMeasureLengthView")).Concat(new[] { "pick Feet 7", "pick Inches 2", "tap OK" })
                .Concat(Ann("analyze", "PluginMeasureHeightView")).Concat(new[] { "tap 2", "tap 4", "tap check_circle" })
                .Concat(Ann("analyze", "PluginMeasureWeightView")).Concat(new[] { "tap 1", "tap 5", "tap 0", "tap check_circle" })
                .Concat(Ann("analyze", "PluginMeasureWeightView")).Concat(new[] { "tap backspace", "tap backspace", "tap backspace", "tap 2", "tap 0", "tap 0", "tap check_circle" })
                .Concat(Ann("analyze", "PluginMeasureDistanceView")).Concat(new[] { "tap 4", "tap 0", "tap 0", "tap check_circle" })
                .Concat(Ann("analyze", "PluginMeasureSpeedView")).Concat(new[] { "tap 4", "tap 5", "tap check_circle" })
                .Concat(Ann("ATT", "PluginPercentSuccessView")).Concat(Ann("ERR", "PluginPercentSuccessView")).Concat(Ann("ATT", "PluginPercentSuccessView"))
                .Concat(Ann("ATT", "PluginPercentErrorView")).Concat(Ann("ERR", "PluginPercentErrorView"))
                .Concat(Ann("ATT", "PluginPercentConvertView")).Concat(Ann("ACE", "PluginPercentConvertView")).Concat(Ann("ATT", "PluginPercentConvertView"))
                .Concat(Ann("ATT", "PluginPercentEfficiencyView")).Concat(Ann("KILL", "PluginPercentEfficiencyView"))
                .Concat(Ann("KILL", "PluginPercentEfficiencyView")).Concat(Ann("ERR", "PluginPercentEfficiencyView"))
                .Concat(Ann("plus", "PluginPointAddView")).Concat(Ann("plus", "PluginPointAddView"))
                .Concat(Ann("plus", "PluginPointAddSubView")).Concat(Ann("plus", "PluginPointAddSubView")).Concat(Ann("minus", "PluginPointAddSubView"))
                .Concat(Ann("reset", "PluginPointAddSubView")).Concat(Ann("plus", "PluginPointAddSubView"))
                .Concat(Ann("3", "PluginRatingRangeView")).Concat(Ann("2", "PluginRatingRangeView"))
                .Concat(Ann("+1", "PluginRatingPlusMinusView")).Concat(Ann("-1", "PluginRatingPlusMinusView")).Concat(Ann("+1", "PluginRatingPlusMinusView"))
                .Concat(new[] { "tap start in PluginTimeStopwatchGroup", "wait 1", "tap pause in PluginTimeStopwatchGroup", "wait 2",
                    "tap start in PluginTimeStopwatchGroup", "wait 1", "tap stop in PluginTimeStopwatchGroup" })
                .Concat(new[] { "tap plus in Ann", "tap stop in PluginTimeStopwatchView", "tap start in PluginTimeStopwatchView", "wait 1",
                    "tap stop in PluginTimeStopwatchView", "tap plus in PluginCountAddView" })
                .Concat(new[] { "tap undo", "wait 1", "screen", "tap stop in DrillControls", "tap END", "wait 2", "screen" })
                .ToArray());

            // Any "Exception" or "tap:" text in the whole output fails the test.
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("tap:", output);
            Assert.Equal("Touches TTL 1", Tile(output, "PluginCountAdd"));
            // Three FT stats (+, +, −) give a total of 1.
            Assert.Equal("FT NUM TTL 3 1", Tile(output, "PluginCountAddSub"));
            // The 7 ft 2 in pick shows as 7'2" and is stored as 86, which is 7 × 12 + 2.
            Assert.Equal("RCH NUM AVG 1 7'2\"", Tile(output, "PluginMeasureLength"));
            Assert.Equal("JMP NUM AVG 1 24.0", Tile(output, "PluginMeasureHeight"));
            // Two entries, 150 and 200, average 175.0.
            Assert.Equal("BEN NUM AVG 2 175.0", Tile(output, "PluginMeasureWeight"));
            Assert.Equal("RUN NUM YARDS 1 400.0", Tile(output, "PluginMeasureDistance"));
            Assert.Equal("Serve Speed NUM AVG 1 45.0", Tile(output, "PluginMeasureSpeed"));
            // Two ATT taps out of three give 2 / 3 = 66.7.
            Assert.Equal("Serve % SUC PCT 2 66.7", Tile(output, "PluginPercentSuccess"));
            // One ERR out of two taps gives 50.0.
            Assert.Equal("SRE ERR PCT 1 50.0", Tile(output, "PluginPercentError"));
            // One ACE out of three taps gives 33.3.
            Assert.Equal("ACE ACE PCT 1 33.3", Tile(output, "PluginPercentConvert"));
            // From ATT, KILL, KILL, ERR: 2 kills, and .250 equals (2 − 1) / 4.
            Assert.Equal("Hitting Eff. KILL EFF 2 .250", Tile(output, "PluginPercentEfficiency"));
            Assert.Equal("Points TTL 2", Tile(output, "PluginPointAdd"));
            // The taps +, +, −, reset, + leave 1 in both number cells after the reset.
            Assert.Equal("SCR NUM TTL 1 1", Tile(output, "PluginPointAddSub"));
            // The ratings 3 and 2 average 2.5.
            Assert.Equal("Pass Rating NUM AVG 2 2.5", Tile(output, "PluginRatingRange"));
            // +1, −1, +1 sum to 1 over three taps, and 1 / 3 shows as 0.3.
            Assert.Equal("HUS NUM AVG 3 0.3", Tile(output, "PluginRatingPlusMinus"));

            // Each tap is stored under the activity, the undone one deleted; the stopwatch stores the player's time
            var stats = Stats(app);
            // The undone Touches tap is missing. Measures store their numbers, percent metrics
            // their button names and the points reset "0". There are three "stop" entries: two
            // from the group stopwatch and one from Ann's own.
            Assert.Equal(new[] { "+", "+", "+", "-", "86", "24", "150", "200", "400", "45", "ATT", "ERR", "ATT", "ATT", "ERR", "ATT", "ACE", "ATT",
                    "ATT", "KILL", "KILL", "ERR", "+", "+", "+", "+", "-", "0", "+", "3", "2", "+1", "-1", "+1", "stop", "stop", "stop" },
                stats.Select(s => (string)s["Action"]));
            // Exactly one stat belongs to a player other than the first stat's player: Bea's stop
            // from the group stopwatch.
            Assert.Single(stats, s => (string)s["PlayerId"] != (string)stats[0]["PlayerId"]);
            // The group's stopwatch timed both players for about 2 s running, leaving out the 2 s paused; then Ann's own for 1 s
            var times = stats.Where(s => (string)s["Action"] == "stop").Select(s => s["Value"].Value<float>()).ToArray();
            // Read as milliseconds, the two group stops must fall within 1900–3200.
            Assert.All(times.Take(2), time => Assert.InRange(time, 1900, 3200));
            // Ann's own one-second run must fall within 900–1900.
            Assert.InRange(times[2], 900, 1900);
            // The one reset stat carries 1 in Value2, the total left by +, +, − just before the
            // reset.
            Assert.True(stats.Single(s => (bool)s["IsReset"])["Value2"].Value<float>() == 1);

            // Ended: the card offers Analyze only, and the stats are cached
            Assert.NotNull((int?)Activity(app)["ActualDuration"]);
            // The last dump, taken after END, shows the card.
            var card = output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal));
            Assert.Contains("\"ANALYZE\"", card);
            Assert.DoesNotContain("\"RESUME\"", card);
            // Cached stats sit as JSON text inside another JSON value, so their quotes appear
            // escaped; the ACE stat is the one searched for.
            Assert.Contains(Directory.GetFiles(Path.Combine(app.Data, "cache"), "*.json", SearchOption.AllDirectories),
                f => File.ReadAllText(f).Contains("\\\"Action\\\":\\\"ACE\\\""));
        }
    }

    // The jobs below run in classes of their own, so that xunit runs them side by side

    public class RecordingResumeTests
    {
        [Fact]
        public void PausedActivityResumesWithItsSavedStats()
        {
            // Both Run calls below share this app and its stored data.
            using var app = new AppRun();
            // Score is the same Points Add/Subtract metric with reset as in the first test.
            var score = RecordingTests.Metric("Score", "SCR", "Points", "Add/Subtract", "tap [ ] in Reset button").ToArray();
            // Seven taps: two Points, one Touches, and Score's +, +, reset, +. Then the activity
            // is paused and the card is dumped.
            var first = app.Run(RecordingTests.Setup(score, "Points", "Touches", "Score").Concat(new[] { "tap START", "wait 1" })
                .Concat(RecordingTests.Ann("plus", "PluginPointAddView")).Concat(RecordingTests.Ann("plus", "PluginCountAddView"))
                .Concat(RecordingTests.Ann("plus", "PluginPointAddView")).Concat(RecordingTests.Ann("plus", "PluginPointAddSubView"))
                .Concat(RecordingTests.Ann("plus", "PluginPointAddSubView")).Concat(RecordingTests.Ann("reset", "PluginPointAddSubView"))
                .Concat(RecordingTests.Ann("plus", "PluginPointAddSubView")).Concat(new[] { "tap pause", "screen" }).ToArray());
            // The paused card reads IN PROGRESS and offers RESUME.
            Assert.Contains("\"IN PROGRESS\"", first);
            Assert.Contains("\"RESUME\"", first);

            // A second Run opens the same event and resumes the activity.
            var output = app.Run("tap Events", "tap event", "tap RESUME", "wait 1", "screen");

            Assert.DoesNotContain("Exception", output);
            // The totals after resuming match those before the pause.
            Assert.Equal("Points TTL 2", RecordingTests.Tile(output, "PluginPointAdd"));
            Assert.Equal("Touches TTL 1", RecordingTests.Tile(output, "PluginCountAdd"));
            // SCR reads 1 because the reset is taken into account when the stats are replayed.
            Assert.Equal("SCR NUM TTL 1 1", RecordingTests.Tile(output, "PluginPointAddSub"));
            // The screen carries a label with Ann as A. Adams, Score's short name and the + of her
            // last tap.
            Assert.Contains("\"A. Adams SCR +\"", output);
            // The label right after Remaining must read 9: followed by two digits.
            Assert.Matches("DXLabel \"Remaining\"\n *DXLabel \"9:[0-9]{2}\"", output);
            // Replayed, not stored again
            Assert.Equal(7, RecordingTests.Stats(app).Length);
        }
    }

    public class RecordingUndoTests
    {
        [Fact]
        public void UndoTakesBackOneStatAtATimeUntilNoneIsLeft()
        {
            using var app = new AppRun();
            // Two Touches taps, then one undo.
            var output = app.Run(RecordingTests.Simple.Concat(new[] { "tap START", "wait 1" })
                .Concat(RecordingTests.Ann("plus", "PluginCountAddView")).Concat(RecordingTests.Ann("plus", "PluginCountAddView"))
                .Concat(new[] { "tap undo", "wait 1", "screen" }).ToArray());

            // Undo removed only the latest stat from the tile and from the store.
            Assert.Equal("Touches TTL 1", RecordingTests.Tile(output, "PluginCountAdd"));
            Assert.Single(RecordingTests.Stats(app));

            // Resumes, undoes the remaining stat and dumps the screen, then taps undo once more
            // with no stats left.
            output = app.Run("tap Events", "tap event", "tap RESUME", "wait 1", "tap undo", "wait 1", "screen", "tap undo");

            // The tile reads 0 and the stored stats are gone.
            Assert.Equal("Touches TTL 0", RecordingTests.Tile(output, "PluginCountAdd"));
            Assert.Empty(RecordingTests.Stats(app));
            // The dump shows the undo button as disabled, on the line just above its undo icon.
            Assert.Matches("DXIconButton \\[disabled\\] \\[tap\\]\n *DXIcon icon=undo", output);
        }

        [Fact]
        public void UndoingAMeasureShowsTheLastValueLeft()
        {
            using var app = new AppRun();
            // Serve Speed gets 12, then 20, then 31, clearing two digits before each new entry.
            var output = app.Run(RecordingTests.Setup(new string[0], "Serve Speed").Concat(new[] { "tap START", "wait 1" })
                .Concat(RecordingTests.Ann("analyze", "PluginMeasureSpeedView")).Concat(new[] { "tap 1", "tap 2", "tap check_circle" })
                .Concat(RecordingTests.Ann("analyze", "PluginMeasureSpeedView")).Concat(new[] { "tap backspace", "tap backspace", "tap 2", "tap 0", "tap check_circle" })
                .Concat(RecordingTests.Ann("analyze", "PluginMeasureSpeedView")).Concat(new[] { "tap backspace", "tap backspace", "tap 3", "tap 1", "tap check_circle" })
                .Concat(new[] { "tap undo", "wait 1", "tap plus in Ann", "screen" }).ToArray());

            // After 31 is undone, the reopened popup shows 20. The lazy group stops at the first
            // DXLabel "20" found after the view's line.
            Assert.Matches("PluginMeasureSpeedView\n(?: .*\n)*? *DXLabel \"20\"", output);
        }
    }

    public class RecordingGroupTests
    {
        [Fact]
        public void GroupPlayersChangeOnceOneIsPicked()
        {
            using var app = new AppRun();
            // Both players are unticked and OK is tapped, and the screen is dumped. Then Bea is
            // ticked again and OK is tapped.
            var output = app.Run(RecordingTests.Simple.Concat(new[] { "tap START", "wait 1", "tap group",
                "tap [x] in Ann Adams", "tap [x] in Bea Brown", "tap OK", "screen", "tap [ ] in Bea Brown", "tap OK", "wait 1", "screen" }).ToArray());

            // OK does nothing while no player is picked: the selector stays open
            var empty = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
            // Text from the first dump up to the next "> tap" still holds the GroupSelector at
            // two-space indentation.
            Assert.Contains("  GroupSelector", empty.Substring(0, empty.IndexOf("> tap", StringComparison.Ordinal)));
            // The last dump has the selector closed, and only Bea is listed.
            var last = output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal));
            Assert.DoesNotContain("GroupSelector", last);
            Assert.DoesNotContain("\"Ann\"", last);
            Assert.Contains("\"Bea\"", last);
            // The activity's first group now stores one player id.
            Assert.Single(RecordingTests.Activity(app)["Groups"][0]["PlayerIds"]);
        }

        // The group totals of the screen's points tiles
        static string Totals(string screen) => string.Join(" ", Regex.Matches(screen, "DXLabel \"TTL\"\n *DXLabel \"(.*)\"").Select(m => m.Groups[1].Value));

        [Fact]
        public void APointsGroupResetClearsItsOwnPlayersAndOutlastsAResume()
        {
            using var app = new AppRun();
            // Rally starts at 10; two groups, so that Random puts Ann in one and Bea in the other
            var rally = RecordingTests.Metric("Rally", "RAL", "Points", "Add", "tap 0", "tap backspace", "tap 1", "tap 0", "tap check_circle",
                "tap [ ] in Reset button").ToArray();
            // Inserts "tap +" after the drill name, which gives the drill two groups, and swaps
            // Full Roster for Random.
            var setup = RecordingTests.Setup(rally, "Rally").SelectMany(c => c == "type Name Everything" ? new[] { c, "tap +" } : new[] { c })
                .Select(c => c.Replace("Full Roster", "Random"));
            // Ann taps twice (10 → 12) and Bea once (11). "tap reset in Ann" resets Ann's group,
            // then Bea's popup is dumped. Then Bea's own reset follows, with a second dump before
            // the pause.
            var screens = CardPageRun.Screens(app.Run(setup.Concat(new[] { "tap START", "wait 1" })
                .Concat(RecordingTests.Ann("plus", "PluginPointAddView")).Concat(RecordingTests.Ann("plus", "PluginPointAddView"))
                .Concat(new[] { "tap plus in Bea", "tap plus in PluginPointAddView", "tap reset in Ann", "tap plus in Bea", "screen",
                    "tap reset in PluginPointAddView", "screen", "tap pause" }).ToArray()));
            // Resumes in a second Run to check the resets survive.
            var resumed = app.Run("tap Events", "tap event", "tap RESUME", "wait 1", "screen");

            // Ann's group reset left Bea at 11; Bea's own reset took her group back to 0, not below
            Assert.Contains("DXLabel \"11\"", screens[0].Substring(screens[0].IndexOf("popup 1:")));
            // The dump after Bea's reset shows both group totals at 0.
            Assert.Equal("0 0", Totals(screens[1]));
            // The same holds after resuming, so the resets are kept in what is replayed.
            Assert.Equal("0 0", Totals(resumed));
        }
    }

    public class RecordingDisplayTests
    {
        [Fact]
        public void CardDisplayShowsEachPlayersMetricsOnTheCard()
        {
            using var app = new AppRun();
            // Dumps the popup-mode screen, switches Display mode to Card in settings, dumps the
            // card, then taps Touches on the card and dumps again.
            var output = app.Run(RecordingTests.Simple.Concat(new[] { "tap START", "wait 1", "screen", "tap settings",
                "pick \"Display mode\" Card", "tap close", "wait 1", "screen", "tap plus in PluginCountAddView", "screen" }).ToArray());

            // Takes the text from the first "> screen" up to "> tap settings"; the length is the
            // difference of the two indexes.
            var popup = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal), output.IndexOf("> tap settings", StringComparison.Ordinal) - output.IndexOf("> screen", StringComparison.Ordinal));
            // The default Popup mode has no MetricList on screen.
            Assert.DoesNotContain("MetricList", popup);
            var card = output.Substring(output.IndexOf("> tap close", StringComparison.Ordinal));
            // Between closing settings and the tap there are two MetricList entries, one per
            // player; PlayerCard matches are filtered out of the count.
            Assert.Equal(2, Regex.Matches(card.Substring(0, card.IndexOf("> tap plus", StringComparison.Ordinal)), "PlayerCard|MetricList").Count(m => m.Value == "MetricList"));
            // A tap on the card's own view records the stat, so Touches reads 1.
            Assert.Equal("Touches TTL 1", RecordingTests.Tile(card.Substring(card.IndexOf("> tap plus", StringComparison.Ordinal)), "PluginCountAdd"));
            // The chosen mode is saved with the user.
            Assert.Contains("\"RecordMode\": \"card\"", File.ReadAllText(Path.Combine(app.Data, "firestore", "Users.json")));
        }
    }

    public class RecordingStopwatchTests
    {
        [Fact]
        public void APlayersStoppedStopwatchTimesTheGroupsNextRun()
        {
            using var app = new AppRun();
            // Ann's own stopwatch runs for 1 s and is stopped. The popup is then closed, and the
            // group stopwatch runs for 2 s.
            app.Run(RecordingTests.Setup(new string[0], "Stopwatch").Concat(new[] { "tap START", "wait 1", "tap plus in Ann",
                "tap start in PluginTimeStopwatchView", "wait 1", "tap stop in PluginTimeStopwatchView", "tap outside",
                "tap start in PluginTimeStopwatchGroup", "wait 2", "tap stop in PluginTimeStopwatchGroup" }).ToArray());

            // Ann's own 1 s, then the group's 2 s for both players
            var times = RecordingTests.Stats(app).Select(s => s["Value"].Value<float>()).ToArray();
            // Three stats: Ann's own stop, then one per player from the group's stop.
            Assert.Equal(3, times.Length);
            Assert.InRange(times[0], 900, 1900);
            Assert.All(times.Skip(1), time => Assert.InRange(time, 1900, 3200));
        }

        [Fact]
        public void APlayersStoppedStopwatchStaysStoppedThroughTheGroupsPause()
        {
            using var app = new AppRun();
            // The group starts, Ann's own stopwatch is stopped, and the group is paused, started
            // and stopped with no waits between.
            app.Run(RecordingTests.Setup(new string[0], "Stopwatch").Concat(new[] { "tap START", "wait 1",
                "tap start in PluginTimeStopwatchGroup", "tap plus in Ann", "tap stop in PluginTimeStopwatchView", "tap outside",
                "tap pause in PluginTimeStopwatchGroup", "tap start in PluginTimeStopwatchGroup", "tap stop in PluginTimeStopwatchGroup" }).ToArray());

            // Ann's own stop and Bea's from the group's stop, no second one for Ann
            Assert.Equal(2, RecordingTests.Stats(app).Length);
        }
    }

    public class RecordingCounterTests
    {
        [Fact]
        public void ACountersHighestTotalCountsItsStartValue()
        {
            using var app = new AppRun();
            // FT is set to start at 5 by clearing the 0 and entering 5.
            var custom = RecordingTests.Metric("Free Throws", "FT", "Counter", "Add/Subtract", "tap 0", "tap backspace", "tap 5", "tap check_circle").ToArray();
            // One minus brings the total to 4; the popup is then reopened and dumped.
            var output = app.Run(RecordingTests.Setup(custom, "Free Throws").Concat(new[] { "tap START", "wait 1" })
                .Concat(RecordingTests.Ann("minus", "PluginCountAddSubView")).Concat(new[] { "tap plus in Ann", "screen" }).ToArray());

            // MAX still reads 5, the start value before the minus.
            Assert.Matches("PluginCountAddSubView\n(?: .*\n)*? *DXLabel \"MAX 5\"", output);
        }
    }

    public class RecordingRatingTests
    {
        [Fact]
        public void RatingRangeRecordsTheValueOnTheButton()
        {
            using var app = new AppRun();
            // Effort's increment is set to 2 by clearing the 1 and entering 2.
            var custom = RecordingTests.Metric("Effort", "EFT", "Rating", "Range", "tap 1 in Increment", "tap backspace", "tap 2", "tap check_circle").ToArray();
            // Opens Ann's popup and dumps it, taps 4 in the open view, then taps 2 through a fresh
            // popup.
            var output = app.Run(RecordingTests.Setup(custom, "Effort").Concat(new[] { "tap START", "wait 1", "tap plus in Ann", "screen", "tap 4 in PluginRatingRangeView" })
                .Concat(RecordingTests.Ann("2", "PluginRatingRangeView")).Append("screen").ToArray());

            // With increment 2, the dumped buttons read 0, 2 and 4 in order, with one line between
            // each.
            Assert.Matches("DXShape \"0\"\n.*\n *DXShape \"2\"\n.*\n *DXShape \"4\"", output);
            // The ratings 4 and 2 average 3.0.
            Assert.Equal("EFT NUM AVG 2 3.0", RecordingTests.Tile(output.Substring(output.LastIndexOf("> screen", StringComparison.Ordinal)), "PluginRatingRange"));
            // Stats keep the button values in tap order.
            Assert.Equal(new[] { 4f, 2f }, RecordingTests.Stats(app).Select(s => s["Value"].Value<float>()));
        }
    }

    /// <summary>
    /// Tests in one xunit collection don't run in parallel, and these classes share static state
    /// such as MessagingCenter and Shell.CurrentUser.
    /// </summary>
    [Collection(InProcess.Collection)]
    public class RecordingClockTests
    {
        /// <summary>
        /// Sends the named message from DXTimer.Instance with the tick time as its argument.
        /// </summary>
        static void Tick(string message, DateTimeOffset now) => MessagingCenter.Send(DXTimer.Instance, message, now);

        /// <summary>
        /// The displayed time is the clock's last Label child.
        /// </summary>
        static string Time(Layout<View> clock) => clock.Children.OfType<Label>().Last().Text;

        [Fact]
        public void ADrillClockThatRanOutCountsDownTheNextActivityInMinutes()
        {
            var shown = InProcess.Run(() =>
            {
                // Runs out on its first tick, then times a 90-minute activity
                var clock = new DrillTimer();
                clock.Start(new Activity { Duration = 0 });
                Tick("TimerSeconds", DateTimeOffset.Now.AddSeconds(2));
                // Restarting with a 90-minute activity must reset the display to 90:00.
                clock.Start(new Activity { Duration = 90 });
                var started = Time(clock);
                // 60.5 s later, 90:00 − 1:00.5 = 88:59.5, shown as 88:59.
                Tick("TimerSeconds", DateTimeOffset.Now.AddSeconds(60.5));
                return (started, Time(clock));
            });

            Assert.Equal(("90:00", "88:59"), shown);
        }

        [Fact]
        public void PracticeTimeCountsToTheEventsEndFromWhenRecordingOpens()
        {
            var shown = InProcess.Run(() =>
            {
                // Runs out with its event's hour, then opens 20 minutes into the next event's hour
                var practice = new DrillPracticeTimer();
                // The event starts now and lasts 60 minutes.
                practice.Start(new Activity { Event = new Event { StartTime = DateTimeOffset.Now, Duration = 60 } });
                // A tick 61 minutes on passes the event's end.
                Tick("TimerMinutes", DateTimeOffset.Now.AddMinutes(61));
                // This event began 19.5 minutes ago, so 60 − 19.5 = 40.5 minutes are left, shown
                // as 0:40.
                practice.Start(new Activity { Event = new Event { StartTime = DateTimeOffset.Now.AddMinutes(-19.5), Duration = 60 } });
                var opened = Time(practice);
                // One minute later 39.5 minutes are left, shown as 0:39.
                Tick("TimerMinutes", DateTimeOffset.Now.AddMinutes(1));
                return (opened, Time(practice));
            });

            Assert.Equal(("0:40", "0:39"), shown);
        }
    }

    [Collection(InProcess.Collection)]
    public class RecordingGridTests
    {
        /// <summary>
        /// xunit makes a new instance for each test, so Ready runs before every test in this class.
        /// </summary>
        public RecordingGridTests()
        {
            AnalyzeSeason.Ready();
        }

        // The cells of the metric's grid for Ann with stats of these values
        static string Cells(Func<PluginGrid> create, Metric metric, params float[] values) => InProcess.Run(() =>
        {
            // Ann is looked up in the first organization, team and season of Shell.CurrentUser.
            Player ann = Shell.CurrentUser.Organizations[0].Teams[0].Seasons[0].GetPlayerByName("Ann Adams");
            var data = new AnalyzeData { Metric = metric, Players = { ann } };
            // One stat per value, all for Ann and this metric.
            data.Stats.AddRange(values.Select(value => new Stat { Player = ann, Metric = metric, Value = value }));
            var grid = create();
            // Init must run before the labels are read.
            grid.Init(data);
            // Joins the grid's label texts in order with " | ".
            return string.Join(" | ", AnalyzeSeason.Labels(grid).Select(l => l.Text));
        });

        [Fact]
        public void TotalsOfAHalfStepKeepTheirFraction()
        {
            // With a half step, each 0.5 stat is a valid single entry.
            var metric = new Metric { Step = 0.5f };
            var grids = new Func<PluginGrid>[] { () => new PluginCountAddGrid(), () => new PluginCountAddSubGrid(),
                () => new PluginPointAddGrid(), () => new PluginPointAddSubGrid() };

            // Three 0.5 stats total 1.5 in both cells after TOTAL, for each of the four add-type
            // grids.
            Assert.All(grids, grid => Assert.EndsWith("TOTAL | 1.5 | 1.5", Cells(grid, metric, 0.5f, 0.5f, 0.5f)));
        }

        [Fact]
        public void RatingColumnsAreHeadedByTheirRatings()
        {
            // Ratings run from 1 to 4 in steps of 1.
            var metric = new Metric { MinValue = 1, MaxValue = 4, Step = 1 };

            // With stats 1 and 4, each rating heading after TOTAL is followed by two cells: 1 | 1
            // for ratings 1 and 4, and 0 | 0 for 2 and 3.
            Assert.StartsWith("PLAYER | Ann Adams | TOTAL | 1 | 1 | 1 | 2 | 0 | 0 | 3 | 0 | 0 | 4 | 1 | 1 |",
                Cells(() => new PluginRatingRangeGrid(), metric, 1, 4));
        }
    }
}
