/*
 * Checks the photo picker on the organization and team forms through AppRun. A pick that ends with
 * no photo closes the selector and keeps any stored picture. A chosen picture is stored under the
 * storage folder and named as a .jpg from the record. Photo writes the red PNG that the photo
 * command is given.
 */
using System.IO;
using System.Linq;

using SkiaSharp;
using Xunit;

namespace jalraDex.Tests
{
    public class PhotoTests
    {
        /// <summary>A red picture in the run's folder, for the `photo` command.</summary>
        static string Photo(AppRun app)
        {
            string photo = Path.Combine(app.Root, "team.png");
            using var bitmap = new SKBitmap(40, 30);
            bitmap.Erase(SKColors.Red);
            using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(photo, png.ToArray());
            return photo;
        }

        [Fact]
        public void CancelledPickClosesTheSelectorAndAChosenPhotoIsStoredAndShownOnTheCard()
        {
            using var app = new AppRun();
            string photo = Photo(app);

            // The first CHOOSE PHOTO comes before any photo command, so that pick ends with
            // nothing chosen.
            string output = app.Run(AppRun.SignUp.Concat(new[]
            {
                "tap Add New Organization", "wait 1", "tap organization", "tap CHOOSE PHOTO", "wait 1", "screen",
                "tap organization", "photo " + photo, "tap CHOOSE PHOTO", "wait 1",
                "pick Type Club", "type Name Riverside Club", "type Abbreviation RSC", "tap SAVE", "wait 1", "screen"
            }).ToArray());

            // The output is cut at the CHOOSE PHOTO tap that follows "> photo". The search then
            // starts from the last screen in that part, the one right after the empty pick.
            string cancelled = output.Substring(0, output.IndexOf("> tap CHOOSE PHOTO", output.IndexOf("> photo")));
            Assert.DoesNotContain("\"CHOOSE PHOTO\"", cancelled.Substring(cancelled.LastIndexOf("> screen")));
            // Single proves that exactly one file was stored. Its name without the extension is
            // the id the record must name.
            string stored = Directory.GetFiles(Path.Combine(app.Data, "storage", "organizations")).Single();
            string id = Path.GetFileNameWithoutExtension(stored);
            Assert.Contains($"\"ImageUrl\": \"organizations/{id}.jpg\"", File.ReadAllText(Path.Combine(app.Data, "firestore", "Organizations.json")));
            Assert.Contains(id + ".jpg", output.Substring(output.LastIndexOf("> screen")));
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void ACancelledPickOnEditKeepsTheStoredPhoto()
        {
            using var app = new AppRun();
            string photo = Photo(app);

            // On edit, CHOOSE PHOTO is tapped with no photo command before it, so the single
            // stored team picture and its ImageUrl must remain.
            app.Run(CardPageRun.NewOrganization.Concat(new[]
            {
                "tap Riverside Club", "wait 1", "tap Add New Team", "wait 1", "tap team", "photo " + photo, "tap CHOOSE PHOTO", "wait 1",
                "pick Gender Girl's", "pick Level 16U", "pick Sport Volleyball", "type Name Riverside 16s", "tap SAVE", "wait 1",
                "tap EDIT", "wait 1", "tap DXFormImage", "tap CHOOSE PHOTO", "wait 1", "tap SAVE", "wait 1"
            }).ToArray());

            string id = Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(app.Data, "storage", "teams")).Single());
            Assert.Contains($"\"ImageUrl\": \"teams/{id}.jpg\"", File.ReadAllText(Path.Combine(app.Data, "firestore", "Teams.json")));
        }
    }
}
