/*
 * Loads the English interface table into DXString and checks plain texts, inserted arguments,
 * upper-casing, singular and plural counts, and keyed lookup lists. It then runs the same kinds of
 * lookup on the sport table, which is passed to each call instead of being loaded.
 */
using System.Collections.Generic;
using System.Linq;

using jalraDex;
using TorvoVik.Utils;
using Xunit;

namespace jalraDex.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void InterfaceTableGivesTextsInsertsAndLookups()
        {
            // Init must come before the static lookups below, which read the loaded table.
            DXString.Init(Strings_EN.Load());

            Assert.Equal("Create New Account", DXString.Get("launch.create"));
            Assert.Equal("No Teams Yet", DXString.Get("card.empty", "Teams"));
            // The arguments fill the text in order: field name, minimum, maximum.
            Assert.Equal("Age must be between 1 and 99", DXString.Get("form.hint.int.range", "Age", 1, 99));
            Assert.Equal("ANALYZE", DXString.GetUpper("card.analyze"));
            Assert.Equal("1 Player", DXString.GetCount("player", 1));
            // A count of 1 gives the singular text and 3 the plural.
            Assert.Equal("3 Players", DXString.GetCount("player", 3));

            var genders = DXString.GetLookupList("team.gender");
            Assert.Equal(new[] { "mens", "womens", "boys", "girls", "coed" }, genders.Select(item => item.Key));
            Assert.Equal("Women's", DXString.GetLookupValue("team.gender", "womens"));
            // Lookup indexes are zero-based positions in the list, so the fifth key, coed, is 4.
            Assert.Equal(4, DXString.GetLookupIndex("team.gender", "coed"));
            Assert.Equal("Girl's", DXString.GetLookupItem("team.gender", "girls").Value);
        }

        [Fact]
        public void SportTableGivesCategoriesAndMetricTexts()
        {
            Dictionary<string, string> sports = Sports_EN.Load();

            // These overloads take the sport dictionary, which was never given to Init.
            var categories = DXString.GetLookupList(sports, "volleyball.category");
            Assert.Equal(new[] { "serve", "hit", "pass", "block", "set", "defense" }, categories.Select(item => item.Key));
            Assert.Equal("Serving", categories[0].Value);
            // The sixth category, defense, has index 5.
            Assert.Equal(5, categories[5].Index);

            Assert.Equal("Hitting", DXString.GetLookupValue(sports, "volleyball.category", "hit"));
            // An unknown key gives null, not an exception.
            Assert.Null(DXString.GetLookupValue(sports, "volleyball.category", "kick"));
            Assert.Equal("Serve %", DXString.Get(sports, "volleyball.serve.percent.sname"));
        }
    }
}
