using System.IO;
using System.Linq;

namespace jalraDex.Tests
{
    /// <summary>Scripts and readers shared by the tests of the card pages (organizations, teams, seasons).</summary>
    static class CardPageRun
    {
        /// <summary>After AppRun.SignUp: the organization "Riverside Club" is on the organizations page.</summary>
        public static readonly string[] NewOrganization = AppRun.SignUp.Concat(new[]
        {
            "tap Add New Organization", "pick Type Club", "type Name Riverside Club", "type Abbreviation RSC", "tap SAVE", "wait 1"
        }).ToArray();

        /// <summary>After NewOrganization: its team "Riverside 16s" is on the teams page.</summary>
        public static readonly string[] NewTeam = NewOrganization.Concat(new[]
        {
            "tap Riverside Club", "wait 1", "tap Add New Team", "pick Gender Girl's", "pick Level 16U", "pick Sport Volleyball",
            "type Name Riverside 16s", "tap SAVE", "wait 1"
        }).ToArray();

        /// <summary>Deletes the first card's item through its form, with "DELETE" typed.</summary>
        public static readonly string[] Delete = { "tap EDIT", "tap DELETE", "type \"Type DELETE\" DELETE", "tap DELETE", "wait 1" };

        /// <summary>What each "screen" command printed, in order.</summary>
        public static string[] Screens(string output) =>
            output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

        /// <summary>A collection of the document store, as saved in the data folder ("" when there is none).</summary>
        public static string Store(AppRun app, string collection)
        {
            string file = Path.Combine(app.Data, "firestore", collection + ".json");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        public static int Count(string text, string part) => text.Split(part).Length - 1;
    }
}
