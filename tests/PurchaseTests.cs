/*
 * Checks the free trial and the purchase gates for seasons and activities. PurchaseTests runs one
 * scripted session through AppRun and splits its output at each screen command. PurchaseGateTests
 * drives the program shared in the test process and signs up a new account in each test. It has
 * the billing stub sell or hold a purchase, then reads the signed-in user's objects directly after
 * the touch commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Plugin.InAppBilling;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>The free trial and purchases as a new user meets them, from the start command.</summary>
    public class PurchaseTests
    {
        /// <summary>
        /// Opens Account from the drawer, prints it and closes it, so each use adds one screen.
        /// </summary>
        static readonly string[] Drawer = { "tap more", "tap Account", "wait 1", "screen", "tap close" };

        [Fact]
        public void FirstSeasonStartsTheTrialSecondAsksForAPurchaseTheStoreRefuses()
        {
            using var app = new AppRun();
            // The season steps are NewSeason without its SignUp prefix. A screen right after Add
            // New Season captures the trial prompt.
            var season = AppRun.NewSeason.Skip(AppRun.SignUp.Length).ToList();
            season.Insert(season.IndexOf("tap Add New Season") + 1, "screen");
            string output = app.Run(AppRun.SignUp.Concat(Drawer).Concat(season).Concat(Drawer)
                .Concat(new[] { "tap back", "wait 1", "tap Add New Season", "screen", "tap OK", "wait 1", "tap PURCHASE", "wait 2", "screen" }).ToArray());

            // Splitting at "> screen" puts the output before the first screen at index 0. So
            // screens[1] is the first Account drawer, [2] the trial prompt, [3] the drawer after
            // the season, [4] the second Add New Season, and [5] the purchase attempt.
            string[] screens = output.Split("> screen");
            Assert.Contains("\"Free Trial\"", screens[1]);
            Assert.Contains("Your 14 day Free Trial will start", screens[2]);
            Assert.Contains("\"Free Trial\"", screens[3]);
            Assert.Contains("\"Trial Limit\"", screens[4]);
            Assert.Contains("PurchaseView", screens[5]);
            Assert.Contains("An error occurred processing payment", screens[5]);
            Assert.DoesNotContain("Exception", output);
            // The refused payment must write exactly one Billing Exception mail naming the user.
            Assert.Equal(1, app.Mails().Count(m => m.Contains("\"Billing Exception\"") && m.Contains("coach@example.com")));
            // Only the first season holds the trial, since the second was never created.
            Assert.Single(Regex.Matches(File.ReadAllText(Path.Combine(app.Data, "firestore", "Seasons.json")), "\"PurchaseId\": \"jalradex_freetrial\""));
        }
    }

    /// <summary>
    /// The trial and purchase gates, inside the test process so that a test can have the store sell
    /// (CrossInAppBilling.RecordPurchase); the purchase itself goes through PurchaseView as a user's.
    /// </summary>
    [Collection(InProcess.Collection)]
    public class PurchaseGateTests
    {
        static int accounts;

        /// <summary>
        /// The first team of the first organization, the one NewTeam creates.
        /// </summary>
        static Team Team => Shell.CurrentUser.Organizations[0].Teams[0];

        static Season Season(string name) => Team.Seasons.Single(s => s.Name == name);

        /// <summary>Signs out whoever the shared program has signed in; a new account with an organization and a team; its Seasons page shows.</summary>
        static void NewTeam()
        {
            InProcess.NewUser($"gates{++accounts}@example.com");
            // Runs NewSeason's commands after SignUp up to, but not including, the first "tap Add
            // New Season", which leaves the team's Seasons page open.
            InProcess.Touch(AppRun.NewSeason.Skip(AppRun.SignUp.Length).TakeWhile(c => c != "tap Add New Season").ToArray());
        }

        static string[] NewSeason(string name) => new[] { "tap Add New Season", $"type Name {name}", "tap SAVE", "wait 1" };

        /// <summary>
        /// Moves the trial start 15 days back, past the 14-day trial that the first PurchaseTests
        /// test reads on screen.
        /// </summary>
        static void EndTrial() => InProcess.Run(() => Shell.CurrentUser.TrialStarted = DateTimeOffset.Now.AddDays(-15));

        /// <summary>
        /// InProcess.Run pumps the main thread until the task completes, so GetResult does not
        /// block and rethrows whatever the task threw.
        /// </summary>
        static void Await(Func<Task> work) => InProcess.Run(work).GetAwaiter().GetResult();

        [Fact]
        public void AfterTheTrialASeasonTakesABoughtUnitThenNoneAreLeft()
        {
            NewTeam();
            // The OK accepts the trial prompt, and Skip(1) drops the second Add New Season tap
            // that NewSeason would add.
            InProcess.Touch(new[] { "tap Add New Season", "tap OK" }.Concat(NewSeason("Fall 2026").Skip(1)).ToArray());
            EndTrial();
            string ended = InProcess.Touch("tap Add New Season", "screen", "tap OK", "wait 1");
            // From here the billing stub sells TeamSeasons1, so PURCHASE succeeds and Spring 2027
            // takes the bought unit.
            CrossInAppBilling.RecordPurchase(Purchase.TeamSeasons1Id);
            string bought = InProcess.Touch("tap PURCHASE", "wait 1", "screen", "tap OK", "type Name Spring 2027", "tap SAVE", "wait 1",
                "tap more", "tap Account", "wait 1", "screen", "tap close");
            string noneLeft = InProcess.Touch("tap Add New Season", "screen", "tap CANCEL");

            Assert.Contains("Your Free Trial has ended", ended);
            Assert.Contains("1 Team-Season has been added to your account.", bought);
            Assert.Contains("\"Purchased:  1\"", bought);
            Assert.Contains("\"Remaining:  0\"", bought);
            Purchase purchase = Shell.CurrentUser.Purchases.Single();
            Assert.Equal(purchase.UniqueId, Season("Spring 2027").PurchaseId);
            Assert.Contains("You have used all of your purchased Team-Seasons", noneLeft);

            // The form itself allocates: with no unit left nothing is created
            InProcess.Run(() => { Shell.Instance.ShowDataForm(new SeasonForm(null, Team)); return 0; });
            string refused = InProcess.Touch("type Name Winter 2027", "tap SAVE", "wait 1", "screen", "tap OK");
            Assert.Contains("No Free Trial or valid purchase found for this season", refused);
            Assert.Equal(2, Team.Seasons.Count);
        }

        [Fact]
        public void ActivitiesNeedTheTrialOrAPurchaseAndASeasonUnderAYearOld()
        {
            NewTeam();
            InProcess.Touch(new[] { "tap Add New Season", "tap OK" }.Concat(NewSeason("Fall 2026").Skip(1)).ToArray());
            Season season = Season("Fall 2026");
            // The event is built in code and created on the main thread, so the season's Events
            // page has one event to open.
            var evt = new Event { Type = Event.PracticeKey, StartTime = DateTimeOffset.Now, Duration = 90, SeasonId = season.UniqueId, Season = season };
            Await(async () => { season.Events.Add(evt); await evt.Create(); });
            string trial = InProcess.Touch("tap Fall 2026", "wait 1", "tap Events", "wait 1", "tap event", "wait 1", "tap Add New Activity", "wait 1", "screen", "tap CANCEL");

            EndTrial();
            string ended = InProcess.Touch("tap Add New Activity", "screen", "tap OK", "wait 1");
            CrossInAppBilling.RecordPurchase(Purchase.TeamSeasons1Id);
            string bought = InProcess.Touch("tap PURCHASE", "wait 1", "tap OK", "wait 1", "screen", "tap CANCEL");

            // Read after the purchase, to check that buying set this season's PurchaseId to the
            // new purchase.
            string paid = season.PurchaseId;
            // A Created date 400 days back makes the season older than a year. Clearing PurchaseId
            // afterward leaves it with neither trial nor purchase.
            InProcess.Run(() => season.Created = DateTimeOffset.Now.AddDays(-400));
            string old = InProcess.Touch("tap Add New Activity", "screen", "tap OK");
            InProcess.Run(() => season.PurchaseId = null);
            string none = InProcess.Touch("tap Add New Activity", "screen", "tap OK");

            Assert.Contains("\"New Activity\"", trial);
            Assert.Contains("to continue creating activities", ended);
            Assert.Equal(Shell.CurrentUser.Purchases.Single().UniqueId, paid);
            Assert.Contains("\"New Activity\"", bought);
            Assert.Contains("cannot last for longer that one full year", old);
            Assert.Contains("No Free Trial or valid purchase found for this season", none);
        }

        [Fact]
        public void DeletingASeasonGivesItsBoughtUnitBackUnlessAnEventEnded()
        {
            NewTeam();
            // The unit is bought before any season, so Account shows one remaining. Fall 2026 then
            // takes the trial and Spring 2027 takes the unit.
            CrossInAppBilling.RecordPurchase(Purchase.TeamSeasons1Id);
            string bought = InProcess.Touch("tap more", "tap Account", "wait 1", "tap PURCHASE", "wait 1", "tap PURCHASE", "wait 1", "tap OK", "wait 1", "screen", "tap close");
            InProcess.Touch(new[] { "tap Add New Season", "tap OK" }.Concat(NewSeason("Fall 2026").Skip(1)).Concat(NewSeason("Spring 2027")).ToArray());
            Purchase purchase = Shell.CurrentUser.Purchases.Single();
            Assert.Contains("\"Remaining:  1\"", bought);
            Assert.Equal(Purchase.FreeTrialId, Season("Fall 2026").PurchaseId);
            Assert.Equal(purchase.UniqueId, Season("Spring 2027").PurchaseId);
            Assert.Equal(1, purchase.Used);

            // Deleting the trial season leaves Used at 1. Deleting the bought season returns the
            // unit, so Used drops to 0.
            Await(() => Season("Fall 2026").Delete(true));
            Assert.Equal(1, purchase.Used);
            Await(() => Season("Spring 2027").Delete(true));
            Assert.Equal(0, purchase.Used);

            InProcess.Touch(NewSeason("Summer 2027"));
            Season season = Season("Summer 2027");
            var evt = new Event { Type = Event.PracticeKey, StartTime = DateTimeOffset.Now, Duration = 90, SeasonId = season.UniqueId, Season = season };
            // Summer 2027 takes the freed unit. Starting and ending its event consumes the season,
            // so deleting it keeps Used at 1.
            Await(async () => { season.Events.Add(evt); await evt.Create(); await evt.Start(); await evt.End(); });
            Assert.True(season.IsConsumed);
            Await(() => season.Delete(true));
            Assert.Equal(1, purchase.Used);
        }

        [Fact]
        public void APendingPaymentIsRecordedAtTheNextSignInOnceItClears()
        {
            NewTeam();
            string email = Shell.CurrentUser.Username;
            // While the payment is pending, PURCHASE shows the pending message and the user gets
            // no purchase.
            CrossInAppBilling.RecordPurchase(Purchase.TeamSeasons1Id, PurchaseState.PaymentPending);
            string pending = InProcess.Touch("tap more", "tap Account", "wait 1", "tap PURCHASE", "wait 1", "tap PURCHASE", "wait 1", "screen", "tap OK", "tap CANCEL", "tap close");
            Assert.Contains("Your payment is currently pending", pending);
            Assert.Empty(Shell.CurrentUser.Purchases);

            // The same product is recorded again as purchased. Signing out and back in must record
            // it, and a Count of 1 on the single purchase shows it was added once.
            var cleared = CrossInAppBilling.RecordPurchase(Purchase.TeamSeasons1Id, PurchaseState.Purchased);
            string signIn = InProcess.Touch("tap more", "tap Account", "wait 1", "tap SIGN OUT", "tap SIGN OUT", "wait 1", "tap USE EXISTING ACCOUNT", $"type Email {email}",
                "type Password Secret123!", "tap SIGN IN", "wait 3", "screen");
            // The completed purchase is acknowledged, not consumed: the store would go on selling it to later tests
            CrossInAppBilling.Current.ConsumePurchaseAsync(cleared.ProductId, cleared.PurchaseToken).Wait();
            Assert.Contains("\"Add New Organization\"", signIn);
            Assert.Equal(1, Shell.CurrentUser.Purchases.Single().Count);
        }
    }
}
