/*
 * Builds groups from roster players through AppRun scripts and checks the saved Groups records.
 * PlayerList is then tested directly in the shared in-process program. Starters is the shared
 * script: it adds three players out of name order, then taps the builder's first unchecked box
 * twice, which picks the two players who sort first by last name.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorvoVik.UI.Control.List;
using Xunit;

namespace jalraDex.Tests
{
    public class GroupTests
    {
        /// <summary>After AppRun.NewSeason: three players, and the group builder with Bea Bell and Cat Moss picked.</summary>
        static readonly string[] Starters = AppRun.NewSeason.Concat(new[]
        {
            "tap Roster", "wait 1",
            "tap Add New Player", "type \"First name\" Ann", "type \"Last name\" Zimmer", "type \"Jersey number\" 7", "tap SAVE", "wait 1",
            "tap Add New Player", "type \"First name\" Bea", "type \"Last name\" Bell", "type \"Jersey number\" 12", "tap SAVE", "wait 1",
            "tap Add New Player", "type \"First name\" Cat", "type \"Last name\" Moss", "type \"Jersey number\" 3", "tap SAVE", "wait 1",
            "tap back", "wait 1", "tap Groups", "wait 1", "tap Add New Group", "wait 1", "type Name Starters",
            "tap add", "wait 1", "tap [ ]", "tap [ ]", "tap OK", "wait 1"
        }).ToArray();

        [Fact]
        public void AGroupIsSavedWithThePlayersPickedFromTheRoster()
        {
            using var app = new AppRun();
            // The screen dump is taken before SAVE, so it shows the builder with its picks.
            string output = app.Run(Starters.Concat(new[] { "screen", "tap SAVE", "wait 1" }).ToArray());

            // The builder lists them sorted by last name
            string builder = output.Substring(output.LastIndexOf("> screen"));
            // Rows are sorted by last name, not by the order the players were added.
            Assert.True(builder.IndexOf("\"Bea Bell\"") < builder.IndexOf("\"Cat Moss\""));
            Assert.DoesNotContain("unhandled exception", output);

            // A single group record is stored, with two player ids, one for each tapped box.
            var group = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(app.Data, "firestore", "Groups.json"))).Properties().Single().Value;
            Assert.Equal("Starters", (string)group["Name"]);
            Assert.Equal(2, group["PlayerIds"].Count());
            Assert.Contains("\"1 Group\"", app.Run("screen"));
        }

        [Fact]
        public void APlayerSwipedOutOfASavedSortedGroupIsLeftOut()
        {
            using var app = new AppRun();
            // The saved group is reopened, one player is swiped out and deleted, and the group is
            // saved again.
            app.Run(Starters.Concat(new[] { "tap SAVE", "wait 1", "tap EDIT", "wait 1", "swipe Cat Moss", "tap delete", "tap SAVE", "wait 1" }).ToArray());

            var group = JObject.Parse(CardPageRun.Store(app, "Groups")).Properties().Single().Value;
            var bell = JObject.Parse(CardPageRun.Store(app, "Players")).Properties().Single(p => (string)p.Value["LastName"] == "Bell");
            // Player records are keyed by id, so the remaining PlayerIds must equal the key of the
            // player who was kept.
            Assert.Equal(new[] { bell.Name }, group["PlayerIds"].Select(id => (string)id));
        }
    }

    [Collection(InProcess.Collection)]
    public class PlayerListTests
    {
        [Fact]
        public void ASortedGroupListDeletesBySwipeButNeitherDragsNorSelects()
        {
            InProcess.Run(() =>
            {
                var season = new Season { Team = new Team { Sport = "volleyball", Organization = new Organization() } };
                var zimmer = new PlayerListItem { Player = new Player { FirstName = "Ann", LastName = "Zimmer", Number = "7", Season = season } };
                var bell = new PlayerListItem { Player = new Player { FirstName = "Bea", LastName = "Bell", Number = "12", Season = season } };
                PlayerListItem deleted = null;
                // A sorted SingleSelect list offers no reorder or select handle, yet MoveItem
                // still changes what GetItems returns.
                var list = new PlayerList(false) { Mode = PlayerList.ListMode.SingleSelect, IsSorted = true, Deleted = item => deleted = item };
                list.SetItems(new System.Collections.Generic.List<PlayerListItem> { zimmer, bell });

                Assert.False(list.HasReorder);
                Assert.False(list.HasSelect);
                // Moving index 0 to 1 puts the second player first. The swipe on index 0 then
                // targets that player, and the delete control found in the tree must report it.
                list.MoveItem(0, 1);
                Assert.Equal(new[] { bell, zimmer }, list.GetItems());

                list.SwipeItem(0);
                DrillBuilderListTests.Inside(list).OfType<DXListDelete>().Single().Deleted();
                Assert.Same(bell, deleted);
                return 0;
            });
        }
    }
}
