/*
 * Builds the form for adding or editing a venue in one season. It has a required name and optional
 * description, location and notes, plus an image. The constructor fills the controls from the
 * venue, or leaves them empty when creating, then calls Init. On Save the values are read back by
 * key and either written to the existing venue and updated, or used for a new venue added to the
 * season and created. All three actions end by hiding the data form through Shell.
 */
using System.ComponentModel;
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
    public class VenueForm : DXForm
    {
        /// <summary>
        /// The owning season. It supplies SeasonId and the Venues list for new venues, and the
        /// image panel color.
        /// </summary>
        private readonly Season season;

        public VenueForm(Venue venue, Season season)
            : base(venue, "venue", false, true, true)
        {
            this.season = season;

            // Editing shows the venue's name as the title, and creating uses CreateHeader.
            header.Title = HasData ? venue.Name : CreateHeader();

            imagePanel.Color = season.Color;

            // The name is the only required field: 1 to 64 characters, passed to AddControl with
            // true, true.
            AddControl(
                new DXTextField
                {
                    Key = "name",
                    Title = "form.name",
                    Text = venue?.Name,
                    MinLength = 1,
                    MaxLength = 64,
                    Type = FieldType.CapitalizeWords,
                    Hint = HintType.RequiredMin,
                    Help = "venue.name"
                },
                true,
                true
            );

            // Description is optional, up to 256 characters, and, unlike name and location, has no
            // word capitalization.
            AddControl(
                new DXTextField
                {
                    Key = "desc",
                    Title = "form.desc",
                    Text = venue?.Description,
                    MinLength = 1,
                    MaxLength = 256,
                    Help = "venue.desc"
                },
                false,
                false
            );

            // Each Key here is read back by the same string in OnSaveTapped, so the two must stay
            // matched.
            AddControl(
                new DXTextField
                {
                    Key = "location",
                    Title = "form.location",
                    Text = venue?.Location,
                    MinLength = 1,
                    MaxLength = 64,
                    Type = FieldType.CapitalizeWords,
                    Help = "venue.location"
                },
                false,
                false
            );

            AddControl(
                new DXTextArea
                {
                    Key = "notes",
                    Title = "form.notes",
                    Text = venue?.Notes,
                    MaxLength = 1024,
                    Help = "venue.notes"
                },
                false,
                false
            );

            // Image
            SetImage(venue?.ImageUrl);

            // Called once all controls and the image are in place.
            Init();
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();
            // Deletes with remove set to true and awaits it before the form closes.
            await (data as Venue).Delete(true);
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

            // Only "name" is read with true, matching the one field marked required.
            string name = GetString("name", true);
            string description = GetString("desc", false);
            string location = GetString("location", false);
            string notes = GetString("notes", false);

            if (HasData)
            {
                var venue = data as Venue;
                venue.Name = name;
                venue.Description = description;
                venue.Location = location;
                venue.Notes = notes;

                // The image is saved first, then Update writes the changed fields.
                await SaveImage(venue);
                await venue.Update();
            }
            else
            {
                var venue = new Venue
                {
                    Name = name,
                    Description = description,
                    Location = location,
                    Notes = notes,
                    SeasonId = season.UniqueId,
                    Season = season
                };
                await SaveImage(venue);

                // The venue joins season.Venues before Create is awaited, so the local list shows
                // it while the write runs.
                season.Venues.Add(venue);
                await venue.Create();
            }

            // Reached after either save path has completed its awaited calls.
            Shell.Instance.HideDataForm(true);
        }
    }
}
