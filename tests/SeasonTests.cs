/*
 * Checks season creation and the season pages. Most tests run the app on a scripted command list
 * and split its output into screen dumps with Screens. They then read the saved Seasons and Users
 * stores through Store to see what reached storage. One test walks down and back up the path bar.
 * The in-process class calls model and shell code directly for the home-player selection and the
 * page stack's home state.
 */
using System;
using System.Globalization;
using System.Linq;

using Xunit;

using static jalraDex.Tests.CardPageRun;

namespace jalraDex.Tests
{
    public class SeasonTests
    {
        /// <summary>
        /// The invariant culture keeps the picked text in the four-digit-year, two-digit month and
        /// day form whatever the machine's locale.
        /// </summary>
        static string Day(DateTime day) => day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        [Fact]
        public void TheFirstSeasonStartsTheFreeTrialAndEndsAfterItsStart()
        {
            using var app = new AppRun();
            // The dumps are: the trial notice after Add New Season; the form with start and end on
            // the same day, 30 days ahead; and the result after the end moves four months out. The
            // dates are set relative to today.
            string[] screens = Screens(app.Run(NewTeam.Concat(new[]
            {
                "tap Riverside 16s", "wait 1", "tap Add New Season", "screen",
                "tap OK", "type Name Fall 2026", $"pick \"Start Date\" {Day(DateTime.Today.AddDays(30))}",
                $"pick \"End Date\" {Day(DateTime.Today.AddDays(30))}", "tap SAVE", "wait 1", "screen",
                $"pick \"End Date\" {Day(DateTime.Today.AddMonths(4))}", "tap SAVE", "wait 1", "screen"
            }).ToArray()));

            Assert.Contains("\"Free Trial\"", screens[0]);
            Assert.Contains("\"Your 14 day Free Trial will start once you create your first season.", screens[0]);
            // An end on the start's own day keeps Save disabled: the form stays open and nothing is saved
            Assert.Contains("\"End date must be after start date\"", screens[1]);
            Assert.Contains("\"New Season\"", screens[1]);
            Assert.DoesNotContain("\"New Season\"", screens[2]);
            Assert.Contains("\"Fall 2026\"", screens[2]);
            Assert.Contains("\"EVENTS\"", screens[2]);
            // The new season record carries the free-trial purchase id, and the user record gains
            // a TrialStarted value.
            Assert.Contains("\"PurchaseId\": \"jalradex_freetrial\"", Store(app, "Seasons"));
            Assert.Contains("\"TrialStarted\": \"", Store(app, "Users"));
        }

        [Fact]
        public void SeasonHomeShowsTheSeasonsCards()
        {
            using var app = new AppRun();
            string screen = Screens(app.Run(AppRun.NewSeason.Append("screen").ToArray()))[0];

            Assert.Contains("\"Season Home\"", screen);
            // All nine cards must be named on the one dump.
            foreach (string card in new[] { "Events", "Roster", "Practices", "Drills", "Metrics", "Groups", "Coaches", "Statisticians", "Venues" })
                Assert.Contains($"\"{card}\"", screen);
            Assert.Contains("CardGrid", screen);
        }

        [Fact]
        public void ThePathBarLeadsBackUpThePath()
        {
            using var app = new AppRun();
            // The first crumb tap leaves the season for the organization's team list. Tapping the
            // team card goes back down to its seasons. Tapping the organization crumb rises to the
            // top list.
            string[] screens = Screens(app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Riverside 16s", "wait 1", "screen", "tap Riverside 16s", "wait 1", "screen", "tap Riverside Club", "wait 1", "screen"
            }).ToArray()));

            Assert.Contains("\"Add New Team\"", screens[0]);
            Assert.DoesNotContain("Fall 2026", screens[0]);
            // Back down again, the crumbs name the path once more
            Assert.Contains("\"Add New Season\"", screens[1]);
            // Each [^"]* gap bars any other quoted text, so the crumbs must appear in this order
            // with an arrow between each pair.
            Assert.Matches("\"Riverside Club\"[^\"]*forward_ios[^\"]*\"Riverside 16s\"[^\"]*forward_ios[^\"]*\"Seasons\"", screens[1]);
            Assert.Contains("\"Add New Organization\"", screens[2]);
            // At the top level no crumb separator is drawn at all.
            Assert.DoesNotContain("forward_ios", screens[2]);
        }

        [Fact]
        public void AfterTheFirstSeasonTheTrialIsLimitedAndAStartAfterTheEndIsRefused()
        {
            using var app = new AppRun();
            // A second season hits the trial limit. After CANCEL, the existing season is edited to
            // start in 2030, after its end.
            string[] screens = Screens(app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Fall 2026", "wait 1", "tap Add New Season", "screen",
                "tap CANCEL", "tap EDIT", "pick \"Start Date\" 2030-01-01", "tap SAVE", "wait 1", "screen"
            }).ToArray()));

            Assert.Contains("\"Trial Limit\"", screens[0]);
            Assert.Contains("\"End date must be after start date\"", screens[1]);
            // The refused start date must not reach the stored seasons.
            Assert.DoesNotContain("2030", Store(app, "Seasons"));
        }
    }

    [Collection(InProcess.Collection)]
    public class SeasonInProcessTests
    {
        [Fact]
        public void HomePlayersAreAtMostTheCountOfPhotoPlayersThenEmptySlots()
        {
            InProcess.Run(() =>
            {
                var season = new Season();
                // Six players, of whom five have a photo and the sixth has none.
                for (int i = 0; i < 6; i++)
                    season.Players.Add(new Player { ImageUrl = i < 5 ? "file:///photo.png" : null });

                // Four slots with five photo players available come back all filled.
                var home = season.GetHomePlayers(4, true);
                Assert.Equal(4, home.Count);
                Assert.All(home, Assert.NotNull);
                // With eight slots the test expects 3 null entries, which is 8 less the 5 players
                // with a photo.
                Assert.Equal(3, season.GetHomePlayers(8, false).Count(p => p == null));
                return 0;
            });
        }

        [Fact]
        public void ThePageStackIsHomeOnTheRootPageOnly()
        {
            InProcess.NewUser("home@example.com");
            InProcess.Touch("tap Add New Organization", "pick Type Club", "type Name Riverside Club", "type Abbreviation RSC",
                "tap SAVE", "wait 1");
            // The shell is read through Run, like every other access to the running program here;
            // the root organization list counts as home.
            Assert.True(InProcess.Run(() => Shell.Instance.PageStack.IsHome));
            InProcess.Touch("tap Riverside Club", "wait 1");
            // One level down, inside the organization, the stack is no longer home.
            Assert.False(InProcess.Run(() => Shell.Instance.PageStack.IsHome));
        }
    }
}
