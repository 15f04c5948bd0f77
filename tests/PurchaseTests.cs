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
        static readonly string[] Drawer = { "tap more", "tap Account", "wait 1", "screen", "tap close" };

        [Fact]
        public void FirstSeasonStartsTheTrialSecondAsksForAPurchaseTheStoreRefuses()
        {
            using var app = new AppRun();
            var season = AppRun.NewSeason.Skip(AppRun.SignUp.Length).ToList();
            season.Insert(season.IndexOf("tap Add New Season") + 1, "screen");
            string output = app.Run(AppRun.SignUp.Concat(Drawer).Concat(season).Concat(Drawer)
                .Concat(new[] { "tap back", "wait 1", "tap Add New Season", "screen", "tap OK", "wait 1", "tap PURCHASE", "wait 2", "screen" }).ToArray());

            string[] steps = output.Split("> tap Account");
            Assert.Contains("\"Free Trial\"", steps[1]);
            Assert.Contains("Your 14 day Free Trial will start", steps[1]);
            Assert.Contains("\"Free Trial\"", steps[2]);
            Assert.Contains("\"Trial Limit\"", steps[2]);
            Assert.Contains("PurchaseView", steps[2]);
            Assert.Contains("An error occurred processing payment", steps[2]);
            Assert.DoesNotContain("Exception", output);
            Assert.Equal(1, app.Mails().Count(m => m.Contains("\"Billing Exception\"") && m.Contains("coach@example.com")));
            Assert.Single(Regex.Matches(File.ReadAllText(Path.Combine(app.Data, "firestore", "Seasons.json")), "\"PurchaseId\": \"jalradex_freetrial\""));
        }
    }
}
