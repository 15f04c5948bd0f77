/*
 * Tests DXVideoPlayer with its Android renderer inside the running program, on the one-second clip
 * that VideoFile writes. Shown builds the player and renderer on the program side, binds them with
 * SetElement and then applies each test's settings. Volume reads the renderer's private player
 * through reflection to get the applied volume. The last test hosts a player in a view and counts
 * Updated events to show they stop once the view drops it.
 */
using System;
using System.IO;
using System.Reflection;

using Stubs;
using TorvoVik.Droid.Video;
using TorvoVik.Video;
using TorvoVik.Video.Source;
using Xamarin.Forms;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>The video player and its Android renderer, in the running program, on a one-second video file.</summary>
    [Collection(InProcess.Collection)]
    public class VideoTests
    {
        static string VideoFile()
        {
            // The clip is written again on each call, over any file left there.
            string file = Path.Combine(InProcess.Root, "video.mp4");
            File.WriteAllBytes(file, HelpTests.OneSecondVideo());
            return file;
        }

        // The left volume of the renderer's prepared player
        static float Volume(DXVideoPlayer_Droid renderer)
        {
            // Both field names must match the private members; here 0 means muted and 1 full
            // volume.
            object player = typeof(DXVideoPlayer_Droid).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(renderer);
            return (float)player.GetType().GetField("LeftVolume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        }

        static (DXVideoPlayer, DXVideoPlayer_Droid) Shown(string file, Action<DXVideoPlayer> setup) => InProcess.Run(() =>
        {
            var video = new DXVideoPlayer { Source = DXVideoSource.FromFile(file) };
            var renderer = new DXVideoPlayer_Droid(Android.App.Application.Context);
            renderer.SetElement(video);
            setup(video);
            return (video, renderer);
        });

        [Fact]
        public void SpeedAndMuteSetBeforeTheVideoIsPreparedHoldOnceItIs()
        {
            bool ended = false;
            var (_, renderer) = Shown(VideoFile(), video =>
            {
                video.Ended = () => ended = true;
                video.Speed = 2;
                video.Muted = true;
            });
            // At speed 2 the clip lasts about 0.5 s, so pumping 800 ms lets it end; at normal
            // speed it would not.
            InProcess.Run(() => { Headless.Pump(TimeSpan.FromMilliseconds(800)); return 0; });

            // At double speed the one-second video is over
            Assert.True(ended);
            // The mute set before preparation still holds.
            Assert.Equal(0, Volume(renderer));
        }

        [Fact]
        public void UnmutingRestoresTheSound()
        {
            var (video, renderer) = Shown(VideoFile(), video => { });

            // The assignment's value, false, is the result Run needs.
            InProcess.Run(() => { video.Muted = true; return video.Muted = false; });

            // Unmuting puts the volume back to 1.
            Assert.Equal(1, Volume(renderer));
        }

        [Fact]
        public void UpdatesStopOnceThePlayerIsRemoved()
        {
            int updates = 0;
            var holder = InProcess.Run(() =>
            {
                var video = new DXVideoPlayer();
                video.Updated += (sender, args) => updates++;
                var holder = new ContentView { Content = video };
                // The hosted player raises Updated while the loop is pumped.
                Headless.Pump(TimeSpan.FromMilliseconds(300));
                return holder;
            });
            Assert.True(updates > 0);

            // The count includes any updates raised during the 300 ms right after removal.
            int removed = InProcess.Run(() =>
            {
                holder.Content = null;
                Headless.Pump(TimeSpan.FromMilliseconds(300));
                return updates;
            });
            InProcess.Run(() => { Headless.Pump(TimeSpan.FromMilliseconds(300)); return 0; });

            // A further 300 ms adds no updates, so they stopped after the removal.
            Assert.Equal(removed, updates);
        }
    }
}
