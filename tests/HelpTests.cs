/*
 * Drives the program through AppRun scripts to check the help pages: a topic video that needs the
 * network, the viewed mark stored for the user, and the footer links that open a browser or report
 * that mail is not set up. OneSecondVideo builds the smallest MP4 the topic test can place in the
 * data folder as the video's local copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Xunit;

namespace jalraDex.Tests
{
    public class HelpTests
    {
        // An MP4 with only its movie header: one second long.
        internal static byte[] OneSecondVideo()
        {
            // Each box is a 4-byte big-endian size that counts its own 8-byte head, then the
            // 4-letter type, then the payload. The mvhd payload below is 100 bytes, so its box
            // size is 108. Reversing BitConverter's bytes gives big-endian on a little-endian
            // machine.
            static byte[] Box(string type, byte[] payload) =>
                BitConverter.GetBytes(8 + payload.Length).Reverse().Concat(Encoding.ASCII.GetBytes(type)).Concat(payload).ToArray();
            // Version, flags and the two time stamps stay zero. The next two big-endian words are
            // each 3*256+232 = 1000: a timescale of 1000 units per second and a duration of 1000
            // units, hence one second.
            var header = new byte[4 + 8].Concat(new byte[] { 0, 0, 3, 232, 0, 0, 3, 232 }).Concat(new byte[80]).ToArray();
            return Box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\0\0isom")).Concat(Box("moov", Box("mvhd", header))).ToArray();
        }

        [Fact]
        public void TopicWaitsForTheNetworkThenPlaysAndIsMarkedViewed()
        {
            using var app = new AppRun();
            // The web is out of reach: the topic's video plays from its local copy
            string videoId = Strings_EN.Load()["help.start.0"].Split('|')[3];
            Directory.CreateDirectory(Path.Combine(app.Data, "videos"));
            File.WriteAllBytes(Path.Combine(app.Data, "videos", videoId + ".hd.mp4"), OneSecondVideo());

            // The topic is tapped once while offline, which only raises the network alert, and
            // then again online. The two-second wait outlasts the one-second video.
            string output = app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap more", "tap Help", "wait 1", "screen", "offline on", "tap Welcome", "screen", "tap OK",
                "offline off", "tap Welcome", "wait 2", "screen"
            }).ToArray());

            Assert.Contains("\"Getting Started\"", output);
            Assert.Contains("\"Creating a team\"", output);
            Assert.Contains("A network connection is required to watch help videos.", output);
            Assert.Contains($"VideoView: prepared https://player.vimeo.com/external/{videoId}.hd.mp4", output);
            Assert.Contains("VideoView: played to the end", output);
            Assert.Contains("\"start.welcome\"", File.ReadAllText(Path.Combine(app.Data, "firestore", "Users.json")));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void FooterLinksOpenTheBrowserAndContactWithoutMailAppSaysSo()
        {
            using var app = new AppRun();
            string output;
            // The variable is process-wide, so it is cleared in the finally block even when Run
            // throws.
            Environment.SetEnvironmentVariable("JALRADEX_NO_MAIL_APP", "1");
            try
            {
                output = app.Run(AppRun.SignUp.Concat(new[]
                {
                    "tap more", "tap Help", "wait 1", "tap Contact us", "screen", "tap OK", "tap Subscribe to newsletter",
                    "tap www.teamtracker.example", "tap Facebook", "tap YouTube"
                }).ToArray());
            }
            finally
            {
                Environment.SetEnvironmentVariable("JALRADEX_NO_MAIL_APP", null);
            }

            Assert.Contains("Your device is not currently configured to send email.", output);
            Assert.DoesNotContain("mail app: compose", output);
            Assert.Contains("browser: https://cdn.forms-content.sg-form.com/", output);
            Assert.Contains("browser: http://www.teamtracker.example/", output);
            Assert.Contains("browser: https://www.facebook.com/", output);
            Assert.Contains("browser: https://www.youtube.com/", output);
        }
    }
}
