/*
 * Covers adding, editing and deleting teams through scripted runs built on the NewTeam and Delete
 * command lists. Each test checks the screen dumps and the saved Teams store. A college team shows
 * no Level field and stores a null Level, and a second name that differs only in case is refused.
 */
using System.Linq;

using Xunit;

using static jalraDex.Tests.CardPageRun;

namespace jalraDex.Tests
{
    public class TeamTests
    {
        [Fact]
        public void ATeamIsAddedEditedAndDeleted()
        {
            using var app = new AppRun();
            // The dumps come after creation, after the league edit and after the delete steps.
            string[] screens = Screens(app.Run(NewTeam.Concat(new[]
            {
                "screen", "tap EDIT", "type League SCVA", "tap SAVE", "wait 1", "screen"
            }).Concat(Delete).Append("screen").ToArray()));

            Assert.Contains("\"GIRL'S VOLLEYBALL\"", screens[0]);
            Assert.Contains("\"Riverside 16s\"", screens[0]);
            Assert.Contains("\"16U\"", screens[0]);
            // The team line joins level and league with a comma.
            Assert.Contains("\"16U, SCVA\"", screens[1]);
            Assert.DoesNotContain("Riverside 16s", screens[2]);
            Assert.Contains("\"Add New Team\"", screens[2]);
            // After the delete the store is an empty JSON object.
            Assert.Equal("{}", Store(app, "Teams"));
        }

        [Fact]
        public void ACollegeTeamHasNoLevelAndItsNameIsUniqueInTheOrganization()
        {
            using var app = new AppRun();
            string[] screens = Screens(app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap Add New Organization", "pick Type College", "type Name State College", "type Abbreviation SC", "tap SAVE", "wait 1",
                "tap State College", "wait 1",
                "tap Add New Team", "pick Gender Women's", "pick Sport Volleyball", "type Name Varsity", "tap SAVE", "wait 1",
                "tap Add New Team", "pick Gender Women's", "pick Sport Volleyball", "type Name VARSITY", "tap SAVE", "wait 1", "screen"
            }).ToArray()));

            Assert.DoesNotContain("Level", screens[0]);
            // VARSITY against Varsity is refused, so the name check ignores case.
            Assert.Contains("Another Team in this Organization already has that name.", screens[0]);
            string store = Store(app, "Teams");
            // Only one team record reached the store.
            Assert.Equal(1, Count(store, "\"Name\""));
            Assert.Contains("\"Level\": null", store);
        }

        [Fact]
        public void AOneLetterNameTypedInAnEmptyFieldIsSaved()
        {
            using var app = new AppRun();
            // Only the name command changes, to a single letter; every other step of NewTeam stays
            // the same.
            app.Run(NewTeam.Select(c => c == "type Name Riverside 16s" ? "type Name H" : c).ToArray());

            Assert.Contains("\"Name\": \"H\"", Store(app, "Teams"));
        }
    }
}
