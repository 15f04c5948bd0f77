/*
 * Builds the form for adding or editing a coach in one season. The constructor fills the header,
 * tints the image panel and adds five input controls, using the coach's values or leaving them
 * empty when creating. It calls Init once everything is in place. On Save, each value is read back
 * by the same key used for its control. The values are then either written onto the existing coach
 * and updated, or put on a new coach linked to the season and created. Delete, cancel and save
 * each end by hiding the data form through Shell.
 */
using System.Linq;
using System.IO;
using Syncfusion.Pdf;
using TorvoVik;
using TorvoVik.UI.Form;
using TorvoVik.UI.Card;
using TorvoVik.UI.Form.Control;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using Xamarin.Forms;
using Plugin.CloudFirestore.Attributes;

namespace jalraDex
{
    public class CoachForm : DXForm
    {
        /// <summary>
        /// Season the coach belongs to. A new coach takes its UniqueId and is added to its Coaches
        /// list, and its color tints the image panel.
        /// </summary>
        private readonly Season season;

        public CoachForm(Coach coach, Season season)
            : base(coach, "coach", false, true, true)
        {
            this.season = season;

            // HasData separates editing from creating. An existing coach shows its full name,
            // while a new one gets the header from CreateHeader.
            header.Title = HasData ? coach.FullName : CreateHeader();

            imagePanel.Color = season.Color;

            // Required fields (type, first, last) pass true, true to AddControl, and optional ones
            // (nickname, notes) pass false, false. Each Key must match the key later read by
            // GetString in OnSaveTapped, or that value is lost on save.
            AddControl(
                new DXSelectorField
                {
                    Key = "type",
                    Title = "form.type",
                    Items = "coach.type",
                    SelectedItem = coach?.Type,
                    Hint = HintType.Required,
                    Help = "coach.type"
                },
                true,
                true
            );

            // First and last names need 1 to 32 characters, and their first letters are
            // capitalized as typed.
            AddControl(
                new DXTextField
                {
                    Key = "first",
                    Title = "coach.first",
                    Text = coach?.FirstName,
                    MinLength = 1,
                    MaxLength = 32,
                    Type = FieldType.CapitalizeWords,
                    Hint = HintType.RequiredMin,
                    Help = "coach.first"
                },
                true,
                true
            );

            AddControl(
                new DXTextField
                {
                    Key = "last",
                    Title = "coach.last",
                    Text = coach?.LastName,
                    MinLength = 1,
                    MaxLength = 32,
                    Type = FieldType.CapitalizeWords,
                    Hint = HintType.RequiredMin,
                    Help = "coach.last"
                },
                true,
                true
            );

            // The nickname allows up to 64 characters and, unlike the name fields, has no required
            // hint.
            AddControl(
                new DXTextField
                {
                    Key = "nickname",
                    Title = "coach.nickname",
                    Text = coach?.Nickname,
                    MinLength = 1,
                    MaxLength = 64,
                    Type = FieldType.CapitalizeWords,
                    Help = "coach.nickname"
                },
                false,
                false
            );

            AddControl(
                new DXTextArea
                {
                    Key = "notes",
                    Title = "form.notes",
                    Text = coach?.Notes,
                    MaxLength = 1024,
                    Help = "coach.notes"
                },
                false,
                false
            );

            // Image
            SetImage(coach?.ImageUrl);

            // Init runs only after every control and the image have been set.
            Init();
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();
            // Awaits the coach's Delete with remove set to true, and closes the form only after it
            // returns.
            await (data as Coach).Delete(true);
            Shell.Instance.HideDataForm(true);
        }

        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();
            Shell.Instance.HideDataForm(true);
        }

        protected override async void OnSaveTapped()
        {
            base.OnSaveTapped();

            // The second argument is true for the same three keys the constructor marks as
            // required.
            string type = GetString("type", true);
            string first = GetString("first", true);
            string last = GetString("last", true);
            string nickname = GetString("nickname", false);
            string notes = GetString("notes", false);

            if (HasData)
            {
                var coach = data as Coach;
                coach.Type = type;
                coach.FirstName = first;
                coach.LastName = last;
                coach.Nickname = nickname;
                coach.Notes = notes;

                // On edit, the image is saved first and the changed fields are then written with
                // Update.
                await SaveImage(coach);
                await coach.Update();
            }
            else
            {
                // The new coach carries both SeasonId, which is stored, and the Season object, for
                // in-memory use.
                var coach = new Coach
                {
                    Type = type,
                    FirstName = first,
                    LastName = last,
                    Nickname = nickname,
                    Notes = notes,
                    SeasonId = season.UniqueId,
                    Season = season
                };
                await SaveImage(coach);

                // The coach is added to season.Coaches before Create is awaited, so the local list
                // already holds it while the write runs.
                season.Coaches.Add(coach);
                await coach.Create();
            }

            // Reached only after the awaited save steps on either path have finished.
            Shell.Instance.HideDataForm(true);
        }
    }
}
