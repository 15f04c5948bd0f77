/*
 * Creates organizations on a new account through AppRun and checks them screen by screen and in
 * the Organizations store. The tests cover the name rules, renames, and deletion confirmed by
 * typing DELETE. Screens, Count, Store and NewOrganization come from CardPageRun through the
 * static using.
 */
using System.Linq;

using Xunit;

using static jalraDex.Tests.CardPageRun;

namespace jalraDex.Tests
{
    public class OrganizationTests
    {
        [Fact]
        public void AnOrganizationNeedsANameOfTwoLettersNotTakenYet()
        {
            using var app = new AppRun();
            // Three screens: the form after a one-letter name, the page after the longer name
            // saves, and a second organization whose name is already taken.
            string[] screens = Screens(app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap Add New Organization", "pick Type Club", "type Name R", "type Abbreviation RSC", "tap SAVE", "wait 1", "screen",
                "type Name Riverside Club", "tap SAVE", "wait 1", "screen",
                "tap Add New Organization", "pick Type Club", "type Name Riverside Club", "type Abbreviation RS", "tap SAVE", "wait 1", "screen"
            }).ToArray()));

            // Save stays disabled with a one-letter name: the form stays open and nothing is saved
            Assert.Contains("\"New Organization\"", screens[0]);
            Assert.Contains("\"Name must be ", screens[0]);
            Assert.DoesNotContain("\"New Organization\"", screens[1]);
            Assert.Contains("\"Riverside Club\"", screens[1]);
            Assert.Contains("\"TEAMS\"", screens[1]);
            Assert.Contains("Another Organization in this Account already has that name.", screens[2]);
            // A single "Abbreviation" key in the store means only the first organization was
            // saved.
            Assert.Equal(1, Count(Store(app, "Organizations"), "\"Abbreviation\""));
        }

        [Fact]
        public void AnOrganizationIsRenamedAndIsDeletedOnceDELETEIsTyped()
        {
            using var app = new AppRun();
            // The lowercase "delete" must not delete, and the prompt is still on the second
            // screen. Only "DELETE" removes the organization, which leaves the store as an empty
            // object.
            string[] screens = Screens(app.Run(NewOrganization.Concat(new[]
            {
                "tap EDIT", "type Name Hillside Club", "tap SAVE", "wait 1", "screen",
                "tap EDIT", "tap DELETE", "type \"Type DELETE\" delete", "tap DELETE", "wait 1", "screen",
                "type \"Type DELETE\" DELETE", "tap DELETE", "wait 1", "screen"
            }).ToArray()));

            Assert.Contains("\"Hillside Club\"", screens[0]);
            Assert.DoesNotContain("Riverside Club", screens[0]);
            Assert.Contains("\"Type DELETE to confirm deletion of this Organization.", screens[1]);
            Assert.DoesNotContain("Hillside Club", screens[2]);
            Assert.DoesNotContain("popup", screens[2]);
            Assert.Equal("{}", Store(app, "Organizations"));
        }

        [Fact]
        public void ARenameMayNotTakeAnotherOrganizationsNameButMayKeepItsOwn()
        {
            using var app = new AppRun();
            // "hillside  club" differs from "Hillside Club" in letter case and one extra space,
            // yet it is refused as taken. Renaming back to the organization's own name with a new
            // abbreviation saves with no popup.
            string[] screens = Screens(app.Run(NewOrganization.Concat(new[]
            {
                "tap Add New Organization", "pick Type Club", "type Name Hillside Club", "type Abbreviation HSC", "tap SAVE", "wait 1",
                "tap EDIT", "type Name hillside  club", "tap SAVE", "wait 1", "screen",
                "tap OK", "type Name Riverside Club", "type Abbreviation RIV", "tap SAVE", "wait 1", "screen"
            }).ToArray()));

            Assert.Contains("Another Organization in this Account already has that name.", screens[0]);
            Assert.DoesNotContain("popup", screens[1]);
            string store = Store(app, "Organizations");
            Assert.Contains("\"RIV\"", store);
            // The refused spelling never reaches the store.
            Assert.DoesNotContain("hillside  club", store);
        }
    }
}
