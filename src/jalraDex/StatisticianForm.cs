/*
 * Builds the form for adding or editing a statistician in one season. The constructor sets the
 * header from the statistician's full name or a create header, then tints the image panel with the
 * season color. It adds a required type selector and first and last name fields, plus optional
 * nickname and notes, then calls Init. On Save the values are read back by control key and either
 * applied to the existing statistician and updated, or used to build a new one that joins the
 * season's list and is created. Delete, cancel and save all finish by hiding the data form.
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
    public class StatisticianForm : DXForm
    {
        /// <summary>
        /// The owning season. It supplies SeasonId and the Statisticians list for new records, and
        /// the panel color.
        /// </summary>
        private readonly Season season;

        public StatisticianForm(Statistician statistician, Season season) :
            base(statistician, "statistician", false, true, true)
        {
            this.season = season;

            // HasData is true when an existing statistician was passed in, so its full name
            // becomes the title. Otherwise CreateHeader supplies one.
            header.Title = HasData ? statistician.FullName : CreateHeader();

            imagePanel.Color = season.Color;

            // Controls marked required pass true, true to AddControl, and the optional nickname
            // and notes pass false, false. Each Key is the one GetString reads in OnSaveTapped, so
            // both places must change together.
            AddControl(
                new DXSelectorField
                {
                    Key = "type",
                    Title = "form.type",
                    Items = "statistician.type",
                    SelectedItem = statistician?.Type,
                    Hint = HintType.Required,
                    Help = "statistician.type"
                },
                true,
                true
            );

            // Names take 1 to 32 characters with words capitalized.
            AddControl(
                new DXTextField
                {
                    Key = "first",
                    Title = "statistician.first",
                    Text = statistician?.FirstName,
                    MinLength = 1,
                    MaxLength = 32,
                    Type = FieldType.CapitalizeWords,
                    Hint = HintType.RequiredMin,
                    Help = "statistician.first"
                },
                true,
                true
            );

            AddControl(
                new DXTextField
                {
                    Key = "last",
                    Title = "statistician.last",
                    Text = statistician?.LastName,
                    MinLength = 1,
                    MaxLength = 32,
                    Type = FieldType.CapitalizeWords,
                    Hint = HintType.RequiredMin,
                    Help = "statistician.last"
                },
                true,
                true
            );

            // Nickname allows up to 64 characters and carries no required hint.
            AddControl(
                new DXTextField
                {
                    Key = "nickname",
                    Title = "statistician.nickname",
                    Text = statistician?.Nickname,
                    MinLength = 1,
                    MaxLength = 64,
                    Type = FieldType.CapitalizeWords,
                    Help = "statistician.nickname"
                },
                false,
                false
            );

            AddControl(
                new DXTextArea
                {
                    Key = "notes",
                    Title = "form.notes",
                    Text = statistician?.Notes,
                    MaxLength = 1024,
                    Help = "statistician.notes"
                },
                false,
                false
            );

            // Image
            SetImage(statistician?.ImageUrl);

            // Called after all controls and the image have been set.
            Init();
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();
            // Deletes with remove set to true and waits for it before the form is hidden.
            await (data as Statistician).Delete(true);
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

            // The true flag matches the three fields marked required in the constructor.
            string type = GetString("type", true);
            string first = GetString("first", true);
            string last = GetString("last", true);
            string nickname = GetString("nickname", false);
            string notes = GetString("notes", false);

            if (HasData)
            {
                var statistician = data as Statistician;
                statistician.Type = type;
                statistician.FirstName = first;
                statistician.LastName = last;
                statistician.Nickname = nickname;
                statistician.Notes = notes;

                // The image is saved before the updated fields are written.
                await SaveImage(statistician);
                await statistician.Update();
            }
            else
            {
                // Links the new record to the season both by stored SeasonId and by the in-memory
                // Season reference.
                var statistician = new Statistician
                {
                    Type = type,
                    FirstName = first,
                    LastName = last,
                    Nickname = nickname,
                    Notes = notes,
                    SeasonId = season.UniqueId,
                    Season = season
                };
                await SaveImage(statistician);

                // Added to season.Statisticians before Create is awaited, so the local list holds
                // it during the write.
                season.Statisticians.Add(statistician);
                await statistician.Create();
            }

            // Runs once either save path has finished its awaited steps.
            Shell.Instance.HideDataForm(true);
        }
    }
}
