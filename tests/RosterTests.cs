/*
 * Drives the app with scripted commands to check the roster. A reused jersey number and one above
 * 99 are both refused, and an edit renames a player. A later run on the same app data checks the
 * Season Home count and a delete. The second class runs inside the program, in the shared
 * in-process collection, and checks that turning sorting on and then off gives a player list back
 * in the order its items were set.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace jalraDex.Tests
{
    public class RosterTests
    {
        [Fact]
        public void PlayersAreAddedEditedAndDeletedWithUniqueJerseyNumbersUpTo99()
        {
            using var app = new AppRun();
            // Bea first tries Ann's 7 and the first screen captures that alert. OK closes it, 100
            // is tried and captured, and 12 is then accepted. The rename yields Amy Able, so the
            // EDIT tap acts on Ann's record.
            string output = app.Run(AppRun.NewSeason.Concat(new[]
            {
                "tap Roster", "wait 1", "tap Add New Player", "type \"First name\" Ann", "type \"Last name\" Able",
                "type \"Jersey number\" 7", "tap SAVE", "wait 1",
                "tap Add New Player", "type \"First name\" Bea", "type \"Last name\" Bell", "type \"Jersey number\" 7",
                "tap SAVE", "wait 1", "screen", "tap OK", "type \"Jersey number\" 100", "tap SAVE", "wait 1", "screen",
                "type \"Jersey number\" 12", "tap SAVE", "wait 1",
                "tap EDIT", "wait 1", "type \"First name\" Amy", "tap SAVE", "wait 1", "screen"
            }).ToArray());

            Assert.Contains("The player's jersey number must be unique on the roster.", output);
            Assert.Contains("Jersey number must be between 0 and 99", output);
            // The slice starts at the last echoed screen command, so only the final roster dump
            // counts and earlier dumps cannot satisfy the checks.
            string roster = output.Substring(output.LastIndexOf("> screen"));
            Assert.Contains("\"Amy Able\"", roster);
            Assert.Contains("\"Bea Bell\"", roster);
            // The saved players file must not hold the refused number, even though the form showed
            // it.
            Assert.DoesNotContain("\"100\"", File.ReadAllText(Path.Combine(app.Data, "firestore", "Players.json")));

            // After a restart: the count on Season Home, then the first player deleted
            string after = app.Run("screen", "tap Roster", "wait 1", "tap EDIT", "wait 1", "tap DELETE", "wait 1",
                "type confirm DELETE", "tap DELETE", "wait 1", "tap back", "wait 1", "screen");
            // Only the text before the echoed tap Roster is checked, which is the first dump of
            // this run, on Season Home.
            Assert.Contains("\"2 Players\"", after.Substring(0, after.IndexOf("> tap Roster")));
            // After one delete the count turns singular.
            Assert.Contains("\"1 Player\"", after.Substring(after.LastIndexOf("> screen")));
            Assert.DoesNotContain("unhandled exception", output + after);
        }
    }

    [Collection(InProcess.Collection)]
    public class RosterInProcessTests
    {
        [Fact]
        public void APlayerListSortedThenUnsortedIsBackInItsGivenOrder()
        {
            InProcess.Run(() =>
            {
                var season = new Season { Team = new Team { Sport = "volleyball", Organization = new Organization() } };
                var zimmer = new PlayerListItem { Player = new Player { FirstName = "Ann", LastName = "Zimmer", Season = season } };
                var bell = new PlayerListItem { Player = new Player { FirstName = "Bea", LastName = "Bell", Season = season } };
                var list = new PlayerList(false) { Mode = PlayerList.ListMode.MultiReorder };
                list.SetItems(new List<PlayerListItem> { zimmer, bell });

                // First names alone would keep Ann Zimmer first, so the expected Bell-then-Zimmer
                // order shows the sort goes by last name.
                list.IsSorted = true;
                Assert.Equal(new[] { bell, zimmer }, list.GetItems());
                // Unsorting restores the SetItems order, so the list keeps that order apart from
                // its sorted view.
                list.IsSorted = false;
                Assert.Equal(new[] { zimmer, bell }, list.GetItems());
                // Run returns the lambda's value, so a result is needed even when nothing is read.
                return 0;
            });
        }
    }
}
