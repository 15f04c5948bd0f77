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
        public void SportTableGivesCategoriesAndMetricTexts()
        {
            Dictionary<string, string> sports = Sports_EN.Load();

            var categories = DXString.GetLookupList(sports, "volleyball.category");
            Assert.Equal(new[] { "serve", "hit", "pass", "block", "set", "defense" }, categories.Select(item => item.Key));
            Assert.Equal("Serving", categories[0].Value);
            Assert.Equal(5, categories[5].Index);

            Assert.Equal("Hitting", DXString.GetLookupValue(sports, "volleyball.category", "hit"));
            Assert.Null(DXString.GetLookupValue(sports, "volleyball.category", "kick"));
            Assert.Equal("Serve %", DXString.Get(sports, "volleyball.serve.percent.sname"));
        }
    }
}
