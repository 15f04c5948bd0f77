/*
 * Runs one scripted session through the Coaches, Statisticians and Venues pages of a new season.
 * It then checks the refused coach form, the stored nickname and the Season Home summary from a
 * second run.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace jalraDex.Tests
{
    public class StaffTests
    {
        [Fact]
        public void CoachesStatisticiansAndVenuesAreAddedEditedAndDeleted()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Coaches", "wait 1", "tap Add New Coach", "type \"First name\" Cal", "type \"Last name\" Cole",
                "tap SAVE", "wait 1", "screen",
                "pick Type Head", "tap SAVE", "wait 1", "tap EDIT", "wait 1", "type Nickname Coachie", "tap SAVE", "wait 1", "tap back", "wait 1",
                "tap Statisticians", "wait 1", "tap Add New Statistician", "pick Type Parent", "type \"First name\" Sam",
                "type \"Last name\" Stone", "tap SAVE", "wait 1", "tap back", "wait 1",
                "tap Venues", "wait 1", "tap Add New Venue", "type Name Main Gym", "tap SAVE", "wait 1",
                "tap Add New Venue", "type Name Side Gym", "tap SAVE", "wait 1",
                "tap EDIT", "wait 1", "tap DELETE", "wait 1", "type confirm DELETE", "tap DELETE", "wait 1", "tap back", "wait 1"
            }).ToArray());

            // Without a type the coach is not saved: the form stays
            int refused = output.IndexOf("> pick Type Head");
            // The last echoed screen before the pick command is the dump taken after the first
            // SAVE. The slice between the two must still show the form's title.
            Assert.Contains("\"New Coach\"", output.Substring(0, refused).Substring(output.LastIndexOf("> screen", refused)));
            // The nickname edit must reach the saved coaches file.
            Assert.Contains("Coachie", File.ReadAllText(Path.Combine(app.Data, "firestore", "Coaches.json")));

            string home = app.Run("screen");
            Assert.Contains("\"Cal Cole\"", home);
            Assert.Contains("\"Sam Stone\"", home);
            // Two venues were added and one deleted, so the count is singular.
            Assert.Contains("\"1 Venue\"", home);
            Assert.DoesNotContain("unhandled exception", output + home);
        }
    }
}
