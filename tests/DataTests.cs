/*
 * Tests the data layer through the models' own Create, Read, Update, Delete and batch calls, run
 * inside the program hosted in the test process. Await runs async work through InProcess.Run and
 * blocks the test thread on its result. Some tests read the results back through a second
 * LocalFirestore over the same data folder, which shows that the data reached the files on disk.
 * Parent ids come from DXData.Guid, so documents written by different tests do not share a parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Plugin.CloudFirestore;
using SkiaSharp;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Control.Image;
using TorvoVik.Utils;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>The data layer through the models' own calls, in the running program.</summary>
    [Collection(InProcess.Collection)]
    public class DataTests
    {
        /// <summary>
        /// The same layout AppRun uses: the data folder sits directly under the root.
        /// </summary>
        static string DataFolder => Path.Combine(InProcess.Root, "data");

        /// <summary>
        /// GetAwaiter().GetResult() blocks until the task ends and throws the task's own exception,
        /// not an AggregateException.
        /// </summary>
        static T Await<T>(Func<Task<T>> work) => InProcess.Run(work).GetAwaiter().GetResult();

        static void Await(Func<Task> work) => InProcess.Run(work).GetAwaiter().GetResult();

        /// <summary>
        /// The random TeamId keeps each season apart from those of other tests; the season is
        /// created before its players, which take its UniqueId as SeasonId.
        /// </summary>
        static Season NewSeason(string name, params string[] lastNames)
        {
            var season = new Season { Name = name, TeamId = DXData.Guid() };
            Await(async () =>
            {
                await season.Create();
                foreach (var lastName in lastNames)
                    await new Player { FirstName = "Sam", LastName = lastName, SeasonId = season.UniqueId }.Create();
            });
            return season;
        }

        [Fact]
        public void SeasonWithPlayersIsReadBackByANewStoreOverTheSameFolder()
        {
            var season = NewSeason("Fall 2026", "Cruz", "Diaz");

            // A second store over the same folder reads only what was written to the files.
            var store = new LocalFirestore(Path.Combine(DataFolder, "firestore"));
            var read = store.Collection(Season.CollectionKey).Document(season.UniqueId).GetAsync().Result.ToObject<Season>();
            var players = store.Collection(Player.CollectionKey).WhereEqualsTo("SeasonId", season.UniqueId).GetAsync().Result.ToObjects<Player>();

            Assert.Equal("Fall 2026", read.Name);
            // Comparing Created checks that the timestamp survives the round trip unchanged.
            Assert.Equal(season.Created, read.Created);
            // Last names are sorted because the order of the query results is not checked.
            Assert.Equal(new[] { "Cruz", "Diaz" }, players.Select(p => p.LastName).OrderBy(n => n));
        }

        [Fact]
        public void ReadChildrenFindsOnlyTheParentsChildren()
        {
            var season = NewSeason("Spring", "Alvarez", "Baker");
            // A second season with its own player in the same store; Castro must not appear in the
            // first season's roster.
            NewSeason("Other", "Castro");

            Await(() => season.PopulateRoster());

            Assert.Equal(new[] { "Alvarez", "Baker" }, season.Players.Select(p => p.LastName).OrderBy(n => n));
        }

        [Fact]
        public void BatchCommitWritesAllItsDocuments()
        {
            var season = NewSeason("Summer");
            var players = new[] { "Evans", "Fox" }.Select(n => new Player { LastName = n, SeasonId = season.UniqueId }).ToList();
            season.Notes = "two added";

            // Two player creations and one season update go into a single batch, which is written
            // at commit.
            Await(async () =>
            {
                var batch = DXData.StartBatch();
                players.ForEach(p => p.Create(batch));
                season.Update(batch, "Notes", season.Notes);
                await DXData.CommitBatch(batch);
            });

            Assert.Equal("two added", Await(() => Season.Read(season.UniqueId)).Notes);
            Assert.Equal(2, Await(() => season.ReadChildren<Player>(Player.CollectionKey, "SeasonId")).Count);
        }

        [Fact]
        public void UpdateOfOneFieldLeavesTheOthersAsStored()
        {
            var season = NewSeason("Winter");
            // Holds the Modified time set at creation, for comparison after the update.
            var created = season.Modified;
            season.Name = "Winter 2027";
            season.Notes = "not saved";

            // Only Name is written, so Notes set locally never reaches the store and reads back as
            // null.
            Await(() => season.Update("Name"));

            var read = Await(() => Season.Read(season.UniqueId));
            Assert.Equal("Winter 2027", read.Name);
            Assert.Null(read.Notes);
            Assert.True(read.Modified > created);
        }

        [Fact]
        public void OfflineWritesAreReadFromTheCache()
        {
            var player = new Player { LastName = "Gray", SeasonId = DXData.Guid() };
            // The finally block turns offline mode back off even when an assertion fails, since
            // later tests share the program.
            try
            {
                InProcess.Touch("offline on");
                Await(() => player.Create());

                Assert.False(DXData.HasConnection());
                // While there is no connection, the new player still reads back from the cache.
                Assert.Equal("Gray", Await(() => Player.Read(player.UniqueId)).LastName);
            }
            finally
            {
                InProcess.Touch("offline off");
            }
        }

        [Fact]
        public void DeleteOfAPlayerDropsItsDocumentAndPhoto()
        {
            var player = new Player { LastName = "Hill", SeasonId = DXData.Guid() };
            player.ImageUrl = DXImageModel.GetRelativeUrl(player);
            Await(async () =>
            {
                await player.Create();
                await DXData.WriteStorage(player.ImageUrl, Jpeg(SKColors.Red), DXImageModel.ContentType);
            });

            Await(() => player.Delete());

            Assert.Null(Await(() => Player.Read(player.UniqueId)));
            // 1 << 20 is 1048576 bytes, the largest amount ReadStorage is asked to read; after the
            // delete the photo must be gone.
            Assert.Null(Await(() => DXData.ReadStorage(player.ImageUrl, 1 << 20)));
        }

        [Fact]
        public void OrganizationDeleteTakesItsTeamsSeasonsAndPlayers()
        {
            var user = new User { Settings = new Settings() };
            var org = new Organization { Name = "Riverside Club", UserId = user.UniqueId };
            var team = new Team { Name = "Riverside 16s", Sport = "volleyball", OrganizationId = org.UniqueId };
            var season = new Season { Name = "Fall 2026", TeamId = team.UniqueId };
            var player = new Player { LastName = "Ives", SeasonId = season.UniqueId };
            // The signed-in user is kept here and put back in the finally block, since
            // Shell.CurrentUser is swapped for the test user.
            var signedIn = InProcess.Run(() => Shell.CurrentUser);
            try
            {
                Await(async () =>
                {
                    Shell.CurrentUser = user;
                    foreach (DXModel model in new DXModel[] { user, org, team, season, player })
                        await model.Create();
                    // Loads the user's organizations, and the season's Populate loads its players,
                    // so the delete has the whole tree in memory.
                    await user.Populate();
                    var owned = user.GetOrganization(org.UniqueId);
                    await owned.GetTeam(team.UniqueId).GetSeason(season.UniqueId).Populate();
                    // Deleting with true takes the organization's teams, seasons and players with
                    // it, as the assertions below check in both memory and the store.
                    await owned.Delete(true);
                });
            }
            finally
            {
                InProcess.Run(() => Shell.CurrentUser = signedIn);
            }

            Assert.Empty(user.Organizations);
            Assert.Null(Await(() => Organization.Read(org.UniqueId)));
            Assert.Empty(Await(() => org.ReadChildren<Team>(Team.CollectionKey, "OrganizationId")));
            Assert.Null(Await(() => Season.Read(season.UniqueId)));
            Assert.Null(Await(() => Player.Read(player.UniqueId)));
        }

        [Fact]
        public void StatsLiveInTheirActivitysSubCollection()
        {
            var activity = new Activity();
            var first = new Stat { Activity = activity, ActivityId = activity.UniqueId, Value = 1 };
            // The second stat is one second newer, yet it is created first.
            var second = new Stat { Activity = activity, ActivityId = activity.UniqueId, Value = 2, Created = first.Created.AddSeconds(1) };
            Await(async () =>
            {
                await activity.Create();
                await second.Create();
                await first.Create();
            });

            // Ordering by "Created" returns 1 then 2, whatever order the stats were written in.
            var stats = Await(() => activity.ReadSubChildren<Stat>(Stat.CollectionKey, "ActivityId", "Created"));

            Assert.Equal(new float?[] { 1, 2 }, stats.Select(s => s.Value));
            // Stats are stored in a file under the activity's own folder,
            // Activities/<id>/Stats.json.
            Assert.True(File.Exists(Path.Combine(DataFolder, "firestore", "Activities", activity.UniqueId, "Stats.json")));
            // A new activity that was never saved has no stats.
            Assert.Empty(Await(() => new Activity().ReadSubChildren<Stat>(Stat.CollectionKey, "ActivityId")));
        }

        [Fact]
        public void CacheGivesBackWhatWasWrittenUntilDeleted()
        {
            string key = DXData.Guid();
            // The stat cache is written and read synchronously, keyed by the activity id.
            new StatCache { ActivityId = key, Stats = new[] { new Stat { ActivityId = key, Value = 3 } } }.Write();

            Assert.Equal(3, StatCache.Read(key).Stats.Single().Value);
            Assert.Contains(key, DXData.GetCacheKeys());

            StatCache.Delete(key);
            Assert.Null(StatCache.Read(key));
        }

        [Fact]
        public void SavedPhotoIsShownAgainFromItsUrl()
        {
            var player = new Player();
            player.ImageUrl = DXImageModel.GetRelativeUrl(player);
            var image = new DXImage();

            // Loads the photo from its URL again each time and samples a pixel inside the 16 by 16
            // image.
            SKColor Shown() => Await(async () =>
            {
                image.FromUrl(player.ImageUrl);
                using var bitmap = SKBitmap.Decode(await image.ToByteArray(0, 0));
                return bitmap.GetPixel(5, 5);
            });

            Await(() => DXData.WriteStorage(player.ImageUrl, Jpeg(SKColors.Red), DXImageModel.ContentType));
            Assert.True(Near(SKColors.Red, Shown()));
            // The file behind the data URI holds exactly the bytes written; this relies on
            // encoding the same colour twice giving identical JPEG bytes.
            Assert.Equal(File.ReadAllBytes(Await(() => DXData.GetDataUri(player.ImageUrl)).LocalPath), Jpeg(SKColors.Red));

            // A new photo under the same URL shows once the model clears its cached copy, as DXForm.SaveImage does
            Await(async () =>
            {
                // The model's cached copy is cleared before the new photo goes under the same URL;
                // the assertion below shows blue.
                await player.ClearCache();
                await DXData.WriteStorage(player.ImageUrl, Jpeg(SKColors.Blue), DXImageModel.ContentType);
            });
            Assert.True(Near(SKColors.Blue, Shown()));
        }

        /// <summary>
        /// Wraps UpdateElement for the MetricIds array so the test can call it.
        /// </summary>
        class MetricDrill : Drill
        {
            public Task Replace(string old, string metric) => UpdateElement("MetricIds", old, metric);
        }

        [Fact]
        public void UpdateElementReplacesTheOldArrayElement()
        {
            var drill = new MetricDrill { Name = "Serve Drill", MetricIds = new List<string> { "serve", "pass" } };

            Await(async () =>
            {
                await drill.Create();
                await drill.Replace("pass", "set");
            });

            var store = new LocalFirestore(Path.Combine(DataFolder, "firestore"));
            var read = store.Collection(Drill.CollectionKey).Document(drill.UniqueId).GetAsync().Result.ToObject<Drill>();
            // The replaced element keeps its place: ["serve", "pass"] becomes ["serve", "set"].
            Assert.Equal(new[] { "serve", "set" }, read.MetricIds);
        }

        [Fact]
        public void AnHourLongActivityShowsOneHour()
        {
            // A Duration of 60 must show as "1h 0m", so here it counts minutes.
            Assert.Equal("1h 0m", InProcess.Run(() => new Activity { Duration = 60 }.DurationLabel));
        }

        [Fact]
        public void PreciseDurationShowsTenthsOfASecond()
        {
            // 2700 with the precise flag must show "2.7s", one decimal of seconds.
            Assert.Equal("2.7s", InProcess.Run(() => DXUtils.FromDuration(2700, true)));
        }

        /// <summary>
        /// A 16 by 16 image filled with one colour, encoded as JPEG at quality 90.
        /// </summary>
        static byte[] Jpeg(SKColor color)
        {
            using var bitmap = new SKBitmap(16, 16);
            bitmap.Erase(color);
            using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90);
            return data.ToArray();
        }

        /// <summary>
        /// JPEG is lossy, so each channel may differ by at most 15: a red of 243 matches 255, but
        /// 238 does not.
        /// </summary>
        static bool Near(SKColor expected, SKColor actual) =>
            Math.Abs(expected.Red - actual.Red) < 16 && Math.Abs(expected.Green - actual.Green) < 16 && Math.Abs(expected.Blue - actual.Blue) < 16;
    }
}
