/*
 * Runs the season analysis export in the shared in-process program and checks the mail files it
 * leaves in an outbox folder under InProcess.Root. Both export tests call AnalyzeSeason.Ready
 * first and then script taps with InProcess.Touch. The program and its outbox carry on between
 * tests in the collection, so mail counts are compared before and after rather than assumed to
 * start empty. The PDF attachment is read back with the pdftotext tool, and the address checks
 * call DXEmail directly.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using TorvoVik.Data.Email;
using Xunit;

namespace jalraDex.Tests
{
    [Collection(InProcess.Collection)]
    public class ExportTests
    {
        /// <summary>The mails in the in-process program's outbox, oldest first.</summary>
        public static string[] Mails()
        {
            string outbox = Path.Combine(InProcess.Root, "outbox");
            // A missing outbox gives an empty array instead of an exception, so the count taken
            // before the first mail is 0.
            return Directory.Exists(outbox) ? Directory.GetFiles(outbox, "*.json").OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        }

        static string PdfText(string file)
        {
            // The -layout option keeps table columns aligned on one line per row, and the trailing
            // - sends the text to standard output. That output is read to the end before
            // WaitForExit, so a full pipe cannot block the tool.
            var start = new ProcessStartInfo("pdftotext", $"-layout \"{file}\" -") { RedirectStandardOutput = true };
            using var process = Process.Start(start);
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }

        [Fact]
        public void ExportRefusesAMalformedAddressThenMailsThePdfReportOfTheTables()
        {
            AnalyzeSeason.Ready();
            int before = Mails().Length;
            // The address has no dotted domain, so OK is refused and the popup stays open. The
            // mail count taken next must equal the one taken before.
            string refused = InProcess.Touch("tap Fall 2026", "wait 1", "tap ANALYZE", "wait 1", "tap more", "wait 1", "tap Export", "wait 1",
                "type \"Please enter\" boss@example", "tap OK", "wait 1", "screen");
            int afterRefused = Mails().Length;
            // The same popup is still open, so typing a complete address and tapping OK sends the
            // report.
            string sent = InProcess.Touch("type \"Please enter\" boss@example.com", "tap OK", "wait 3", "screen");
            // Closes the message and leaves the program back on the season page.
            InProcess.Touch("tap OK", "wait 1", "tap back", "wait 1", "tap Fall 2026", "wait 1");

            // OK does nothing while the address is malformed
            Assert.Contains("Please enter a valid email address", refused);
            Assert.Contains("DXLabel \"Report Export\"", refused.Substring(refused.IndexOf("popup")));
            Assert.Equal(before, afterRefused);

            Assert.Contains("Your Season report has been successfully emailed.", sent);
            string outbox = Path.Combine(InProcess.Root, "outbox");
            string mail = Directory.GetFiles(outbox, "*.json").OrderBy(f => f).Last();
            string json = File.ReadAllText(mail);
            Assert.Contains("\"to\": \"boss@example.com\"", json);
            Assert.Contains("\"Line2\": \"Riverside Club Riverside 16s\"", json);
            // The attachment shares the mail file's base name, followed by a season report suffix.
            string pdf = Directory.GetFiles(outbox, Path.GetFileNameWithoutExtension(mail) + "-jalradex_season_*.pdf").Single();
            string text = PdfText(pdf);
            foreach (var expected in new[] { "SEASON", "Riverside Club Riverside 16s", "Fall 2026", "Touches", "Serve Percent", "Pass Rating",
                "SUCCESS %", "66.7%", "75.0%", "AVERAGE" })
            {
                Assert.Contains(expected, text);
            }
            // The pattern allows any whitespace between columns. The player row has 2, 1 and 3
            // with 66.7%, and the total row has 3, 1 and 4 with 75.0%, matching 2 of 3 and 3 of 4.
            Assert.Matches(@"Ann Adams\s+2\s+1\s+3\s+66\.7%", text);
            Assert.Matches(@"TOTAL\s+3\s+1\s+4\s+75\.0%", text);
        }

        [Fact]
        public void ExportLeavesTheMoreMenuWhenTheAnalysisCloses()
        {
            AnalyzeSeason.Ready();
            // The analysis is opened and closed twice before the more menu is opened, and that
            // menu must then offer no Export entry.
            string menu = InProcess.Touch("tap Events", "wait 1", "tap ANALYZE", "wait 1", "tap back", "wait 1", "tap ANALYZE", "wait 1",
                "tap back", "wait 1", "tap more", "wait 1", "screen", "tap Settings", "wait 1", "tap close", "wait 1", "tap Season Home", "wait 1");

            Assert.DoesNotContain("\"Export\"", menu);
        }

        [Fact]
        public void EmailAddressesAreCheckedOneByOne()
        {
            // A single address needs one @ and a dotted domain, with no spaces. In a list
            // separated by semicolons each entry is checked, and one bad entry fails the whole
            // list.
            Assert.True(DXEmail.IsValid("coach@example.com"));
            Assert.False(DXEmail.IsValid("coach@example"));
            Assert.False(DXEmail.IsValid("coach example.com"));
            Assert.False(DXEmail.IsValid("a@b@example.com"));
            Assert.True(DXEmail.IsValidList("a@example.com; b@example.org"));
            Assert.False(DXEmail.IsValidList("a@example.com, b@example"));
        }
    }
}
