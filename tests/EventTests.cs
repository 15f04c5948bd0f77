/*
 * Scripts the creation of events and their activities through AppRun and checks the screen dumps
 * and the Events, Activities, Groups, Drills, Coaches, Statisticians and Venues files. The static
 * arrays are script pieces that are joined after AppRun.NewSeason. Drill builds a drill with a
 * chosen group count, and TwoGroups adds one player and two groups that each pick a player.
 * NewEvent opens an event form with a date and start time. EditBlankActivity chains these into an
 * event whose one blank activity is open for editing. Records reads a collection file back as its
 * records.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace jalraDex.Tests
{
    public class EventTests
    {
        /// <summary>
        /// The drill starts with one group, and each tap on + adds one more, so groups - 1 taps
        /// give the requested count; Drill(2) taps once. Assists is the only metric, and the script
        /// goes back a page at the end.
        /// </summary>
        static string[] Drill(int groups) => new[] { "tap Drills", "wait 1", "tap Add New Drill", "wait 1", "pick Category Serving", "type Name Serve Drill" }
            .Concat(Enumerable.Repeat("tap +", groups - 1))
            .Concat(new[] { "tap add", "wait 1", "tap Assists", "wait 1", "tap SAVE", "wait 1", "tap back", "wait 1" }).ToArray();

        /// <summary>
        /// Leaves the event form open and unsaved, so callers can set more fields before they tap
        /// SAVE.
        /// </summary>
        static readonly string[] NewEvent =
        {
            "tap Events", "wait 1", "tap Add New", "wait 1", "pick Date 2026-12-20", "pick \"Start time\" 18:00"
        };

        /// <summary>
        /// Each group tap on [ ] checks the first unchecked box in the builder, and with one player
        /// on the roster both groups pick that same player.
        /// </summary>
        static readonly string[] TwoGroups =
        {
            "tap Roster", "wait 1", "tap Add New Player", "type \"First name\" Ann", "type \"Last name\" Able", "type \"Jersey number\" 7",
            "tap SAVE", "wait 1", "tap back", "wait 1",
            "tap Groups", "wait 1", "tap Add New Group", "wait 1", "type Name Starters", "tap add", "wait 1", "tap [ ]", "tap OK",
            "wait 1", "tap SAVE", "wait 1",
            "tap Add New Group", "wait 1", "type Name Bench", "tap add", "wait 1", "tap [ ]", "tap OK", "wait 1", "tap SAVE", "wait 1",
            "tap back", "wait 1"
        };

        /// <summary>After NewSeason: two groups, a two-group drill, an event, and its blank activity being edited.</summary>
        static readonly string[] EditBlankActivity = AppRun.NewSeason.Concat(TwoGroups).Concat(Drill(2)).Concat(NewEvent).Concat(new[]
        {
            "tap SAVE", "wait 1", "tap event", "wait 1", "tap Add New", "wait 1", "pick Template Serve", "tap SAVE", "wait 1", "tap EDIT", "wait 1"
        }).ToArray();

        /// <summary>
        /// Each collection file is a JSON object keyed by record id. The property values are
        /// returned in the file's order.
        /// </summary>
        static JObject[] Records(AppRun app, string collection) =>
            JObject.Parse(File.ReadAllText(Path.Combine(app.Data, "firestore", collection + ".json"))).Properties().Select(p => (JObject)p.Value).ToArray();

        [Fact]
        public void AnEventIsRefusedWithoutADrillThenScheduledWithItsPeopleAndPlace()
        {
            using var app = new AppRun();
            // The first Add New, made before any drill exists, shows a refusal, and OK and back
            // leave it. A coach, a statistician and a venue are then added so the event can link
            // to each. Setting the duration picker from 1:00 to 1:30 gives 90 minutes.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Events", "wait 1", "tap Add New", "wait 1", "screen", "tap OK", "wait 1", "tap back", "wait 1",
                "tap Coaches", "wait 1", "tap Add New Coach", "pick Type Head", "type \"First name\" Cal", "type \"Last name\" Cole", "tap SAVE", "wait 1", "tap back", "wait 1",
                "tap Statisticians", "wait 1", "tap Add New Statistician", "pick Type Parent", "type \"First name\" Sam", "type \"Last name\" Stone", "tap SAVE", "wait 1", "tap back", "wait 1",
                "tap Venues", "wait 1", "tap Add New Venue", "type Name Main Gym", "tap SAVE", "wait 1", "tap back", "wait 1"
            }).Concat(Drill(2)).Concat(NewEvent).Concat(new[]
            {
                "tap 1:00", "wait 1", "pick hour 01", "pick minute 30", "tap OK", "wait 1",
                "pick Coach Cal", "pick Statistician Sam", "pick Venue Main", "tap SAVE", "wait 1"
            }).ToArray());

            Assert.Contains("You must have at least one Drill created before creating an Event.", output);
            Assert.DoesNotContain("unhandled exception", output);
            var evt = Assert.Single(Records(app, "Events"));
            // The stored start is compared without its offset against the date and start time
            // picked in NewEvent.
            Assert.Equal(new System.DateTime(2026, 12, 20, 18, 0, 0), ((System.DateTimeOffset)evt["StartTime"]).DateTime);
            Assert.Equal(90, (int)evt["Duration"]);
            // Each id field must equal the UniqueId of the single record created on the matching
            // page.
            Assert.Equal((string)Records(app, "Coaches")[0]["UniqueId"], (string)evt["CoachId"]);
            Assert.Equal((string)Records(app, "Statisticians")[0]["UniqueId"], (string)evt["StatisticianId"]);
            Assert.Equal((string)Records(app, "Venues")[0]["UniqueId"], (string)evt["VenueId"]);

            // After one dump of the current page, the events list shows the count label, the date
            // and the venue name.
            string after = app.Run("screen", "tap Events", "wait 1", "screen");
            Assert.Contains("\"1 Event\"", after);
            Assert.Contains("\"December 20\"", after);
            Assert.Contains("\"Main Gym\"", after);
        }

        [Fact]
        public void ActivitiesFillAnEventWithEachGroupAssignmentButNotBeforeItsStart()
        {
            using var app = new AppRun();
            // Drill(4) gives four groups, so a saved assignment asks for four group fields. The
            // first activity is tried half an hour before the event and is refused, then set to
            // the event start. Picking Saved and then Blank must take the group fields away again.
            // Each later activity starts ten minutes after the one before.
            string output = app.Run(AppRun.NewSeason.Concat(TwoGroups).Concat(Drill(4)).Concat(NewEvent).Concat(new[]
            {
                "tap SAVE", "wait 1", "tap event", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Start time\" 17:30", "tap SAVE", "wait 1", "screen", "tap OK",
                "pick \"Start time\" 18:00", "pick \"Group assignment\" Saved", "pick \"Group assignment\" Blank", "screen", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Group assignment\" Random", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Group assignment\" Full", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Group assignment\" Saved",
                "pick \"Group 1\" Starters", "pick \"Group 2\" Bench", "pick \"Group 3\" Starters", "pick \"Group 4\" Bench", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Group assignment\" Previous", "tap SAVE", "wait 1",
                "tap back", "wait 1", "tap back", "wait 1", "tap Drills", "wait 1", "tap EDIT", "wait 1", "tap DELETE", "wait 1", "screen"
            }).ToArray());

            Assert.Contains("Activity start time cannot be before the 6:00pm event start time.", output);
            // Blank after Saved Group takes all four group fields away
            int blank = output.IndexOf("> screen", output.IndexOf("Blank"));
            // The slice runs from the dump taken after Blank up to the next SAVE, so a leftover
            // Group 4 field would be found there.
            Assert.DoesNotContain("Group 4", output.Substring(blank, output.IndexOf("> tap SAVE", blank) - blank));
            // The drill is refused deletion because an activity uses it, so one drill record
            // remains.
            Assert.Contains("This drill cannot be deleted because it was used in an activity on December 20.", output);
            Assert.DoesNotContain("unhandled exception", output);
            // Sorted by StartOffset, the activities keep the order they were added in. Each Group
            // assignment choice maps to a stored AssignType: Blank to blank, Random to random,
            // Full to roster, Saved to group and Previous to previous.
            var activities = Records(app, "Activities").OrderBy(a => (int)a["StartOffset"]).ToArray();
            Assert.Equal(new[] { "blank", "random", "roster", "group", "previous" }, activities.Select(a => (string)a["AssignType"]));
            Assert.Equal(new[] { 0, 10, 20, 30, 40 }, activities.Select(a => (int)a["StartOffset"]));
            var groups = Records(app, "Groups").ToDictionary(g => (string)g["Name"], g => (string)g["UniqueId"]);
            // Only the Saved activity, fourth by start, stores GroupTemplateIds: one id per drill
            // group, in the order picked.
            Assert.Equal(new[] { groups["Starters"], groups["Bench"], groups["Starters"], groups["Bench"] },
                activities[3]["GroupTemplateIds"].Select(g => (string)g));
            Assert.Single(Records(app, "Drills"));

            string after = app.Run("tap Events", "wait 1", "screen");
            // The events list shows the event's five activities as a count label.
            Assert.Contains("DXLabel \"5\"", after);
        }

        [Fact]
        public void AnActivityEditedToSavedGroupsGetsThem()
        {
            using var app = new AppRun();
            // The blank activity is switched to Saved and gets the groups in reverse order of
            // creation, so the stored ids must follow the picks.
            app.Run(EditBlankActivity.Concat(new[]
            {
                "pick \"Group assignment\" Saved", "pick \"Group 1\" Bench", "pick \"Group 2\" Starters", "tap SAVE", "wait 1"
            }).ToArray());

            var groups = Records(app, "Groups").ToDictionary(g => (string)g["Name"], g => (string)g["UniqueId"]);
            var activity = Assert.Single(Records(app, "Activities"));
            Assert.Equal("group", (string)activity["AssignType"]);
            Assert.Equal(new[] { groups["Bench"], groups["Starters"] }, activity["GroupTemplateIds"].Select(g => (string)g));
        }

        [Fact]
        public void AnAssignmentChangeAloneSavesAndSavedGroupsWaitForTheirGroups()
        {
            using var app = new AppRun();
            // The first SAVE changes only the assignment. The second adds an activity with Saved
            // picked but no group fields filled in, which must neither throw nor be stored.
            string output = app.Run(EditBlankActivity.Concat(new[]
            {
                "pick \"Group assignment\" Random", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Group assignment\" Saved", "tap SAVE", "wait 1"
            }).ToArray());

            Assert.DoesNotContain("Exception", output);
            // Only the edited activity is stored, and it keeps the random assignment.
            Assert.Equal("random", (string)Assert.Single(Records(app, "Activities"))["AssignType"]);
        }

        [Fact]
        public void AnActivityStartedEarlyAfterOneThatNeverRanCopiesNoGroupsAndKeepsItsRealStartAndLength()
        {
            using var app = new AppRun();
            // There is no TwoGroups here. The second activity is set to start 30 minutes in and
            // last 20 minutes, and it takes groups from the first activity, which never ran. It is
            // started at once, then stopped and ended.
            string output = app.Run(AppRun.NewSeason.Concat(Drill(2)).Concat(NewEvent).Concat(new[]
            {
                "tap SAVE", "wait 1", "tap event", "wait 1", "tap Add New", "wait 1", "pick Template Serve", "tap SAVE", "wait 1",
                "tap Add New", "wait 1", "pick Template Serve", "pick \"Start time\" 18:30", "tap 0:10", "wait 1", "pick minute 20", "tap OK",
                "wait 1", "pick \"Group assignment\" Previous", "tap SAVE", "wait 1", "tap START in 20m 0s", "wait 2", "tap stop", "wait 1", "tap END", "wait 2"
            }).ToArray());

            Assert.DoesNotContain("unhandled exception", output);
            var activity = Records(app, "Activities").Single(a => (string)a["AssignType"] == "previous");
            // Groups holds two entries, one for each group of the two-group drill.
            Assert.Equal(2, activity["Groups"].Count());
            // Started at once in an event just started, 30 minutes ahead of plan, and ended at once
            Assert.Equal(0, (int)activity["ActualStartOffset"]);
            Assert.Equal(0, (int)activity["ActualDuration"]);
        }
    }
}
