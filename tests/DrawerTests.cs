/*
 * Drives the app through scripted taps and typed commands with AppRun, then checks the screen
 * dumps it returns and the JSON store files it writes under its data folder. Every DrawerTests
 * test starts a fresh AppRun, disposed by its using declaration, from the AppRun.SignUp script.
 * CardTests instead runs code directly inside the shared in-process program, and its xUnit
 * collection keeps those tests from running in parallel.
 */
using System;
using System.IO;
using System.Linq;

using TorvoVik.UI.Card;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    public class DrawerTests
    {
        [Fact]
        public void SettingsAreSavedToTheUserWhenTheDrawerCloses()
        {
            using var app = new AppRun();
            // Decimal digits start at 1; two steps down loop from 0 round to 3
            string output = app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap more", "tap Settings", "wait 1", "pick \"Display mode\" Card", "tap -", "tap -", "tap [x]", "tap close", "wait 1",
                "tap more", "tap Settings", "wait 1", "tap About jalraDex", "screen"
            }).ToArray());

            // The user record is read back from the Users collection file after the drawer has
            // closed and reopened. It must hold the picks made before the close: card mode, a
            // digit count of 3 after the two decrements, and the sample option turned off by
            // tapping [x].
            string users = File.ReadAllText(Path.Combine(app.Data, "firestore", "Users.json"));
            Assert.Contains("\"RecordMode\": \"card\"", users);
            Assert.Contains("\"AnalyzeDigits\": 3", users);
            Assert.Contains("\"GeneralSample\": false", users);
            // The reopened drawer shows the saved values again: the mode, the digit count and the
            // unchecked box.
            Assert.Contains("Label \"Card\"", output);
            Assert.Contains("Label \"3\"", output);
            Assert.Contains("Label \"[ ]\"", output);
            Assert.Contains("\"Version 1.3.6\"", output);
            Assert.Contains("All Rights Reserved.", output);
        }

        [Fact]
        public void FieldHelpIconShowsItsTooltip()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignUp.Concat(new[] { "tap more", "tap Settings", "wait 1", "tap help_mobile", "screen" }).ToArray());

            // The tooltip text holds real newlines, but the screen dump writes them escaped as \n,
            // so the expected text is escaped the same way before the search.
            Assert.Contains(Tooltips_EN.Load()["settings.record.mode"].Replace("\n", "\\n"), output);
        }

        [Fact]
        public void AccountDrawerShowsTheUserAndOpensTermsAndPrivacy()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap more", "tap Account", "wait 1", "screen", "tap Terms of use", "tap Privacy policy"
            }).ToArray());

            // The account drawer shows the signed-up user's name and address and the purchase and
            // sign-out actions. Each link tap shows up in the output as a browser line.
            Assert.Contains("\"Pat Lee\"", output);
            Assert.Contains("\"coach@example.com\"", output);
            Assert.Contains("\"Team-Seasons\"", output);
            Assert.Contains("\"PURCHASE\"", output);
            Assert.Contains("\"SIGN OUT\"", output);
            Assert.Contains("browser: https://www.vendor.example/terms", output);
            Assert.Contains("browser: https://www.vendor.example/privacy", output);
        }
    }

    /// <summary>Cards and card pages in the running program.</summary>
    [Collection(InProcess.Collection)]
    public class CardTests
    {
        /// <summary>
        /// A card page with no cards that is set to scroll to its end. The base constructor gets
        /// null, and LoadCards adds nothing.
        /// </summary>
        class EmptyPage : DXCardPage
        {
            public EmptyPage() : base(null) => ScrollPosition = ScrollToPosition.End;

            public override void LoadCards() { }
        }

        [Fact]
        public void AReenabledCardTakesTapsAgain()
        {
            bool tapped = InProcess.Run(() =>
            {
                bool tapped = false;
                // The card is disabled and then enabled again before the tap, so the test checks
                // that clearing IsDisabled brings back tap handling.
                var card = new DXCardNew { ShowSpinner = false, CardTapped = c => tapped = true };
                card.IsDisabled = true;
                card.IsDisabled = false;
                card.HandleTap(Point.Zero);
                // Runs pending UI work for 300 ms so that any deferred tap callback has run before
                // tapped is read.
                Stubs.Headless.Pump(TimeSpan.FromMilliseconds(300));
                return tapped;
            });

            Assert.True(tapped);
        }

        [Fact]
        public void AnEmptyPageScrollsToItsEndWithoutACard()
        {
            // Passes if Scroll returns without throwing on a page whose end holds no card. The
            // lambda returns 0 only because InProcess.Run takes a result.
            InProcess.Run(() => { new EmptyPage().Scroll(); return 0; });
        }
    }
}
