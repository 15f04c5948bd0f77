/*
 * Builds the entry form for an organization's type, name, abbreviation, mascot, location, color,
 * notes and image, prefilled from the given organization when editing and blank when creating. On
 * save it checks the connection, reads every field and rejects a name that canonically matches
 * another organization of the owning user. It then either writes the changes onto the existing
 * object and updates it, or builds a new organization, attaches it to the user and creates it.
 * Delete and cancel both close the form through the shell.
 */
using Xamarin.Forms;
using TorvoVik;
using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using FFImageLoading.Forms;

namespace jalraDex
{
    /// <summary>
    /// Represents the entry form used for entering new organizations or
    /// editing existing ones.
    /// </summary>
    public class OrganizationForm : DXForm
    {
        // The user that will own the organization
        readonly User user = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationForm"/> class.
        /// </summary>
        /// <param name="org">Organization.</param>
        /// <param name="user">User.</param>
        public OrganizationForm(Organization org, User user) : base(org, "organization", false, true, true)
        {
            this.user = user;
            // org.Name is read only when HasData is set; for a new entry org is null and the
            // header text comes from CreateHeader instead.
            this.header.Title = HasData ? org.Name : CreateHeader();
            // For a new entry org?.Color yields null, while an existing organization without a
            // stored ColorValue reports DefaultColor.
            this.imagePanel.Color = org?.Color;

            // Type
            DXSelectorField type = new DXSelectorField
            {
                Key = "type",
                Title = "form.type",
                Items = "organization.type",
                SelectedItem = org?.Type,
                Hint = HintType.Required,
                Help = "organization.type"
            };
            this.AddControl(type, true, true);

            // Required control
            DXTextField name = new DXTextField
            {
                Key = "name",
                Title = "form.name",
                Text = org?.Name,
                MinLength = 2,
                MaxLength = 64,
                Type = FieldType.CapitalizeWords,
                Hint = HintType.RequiredMin,
                Help = "organization.name"
            };
            this.AddControl(name, true, true);

            // Required control
            DXTextField abbrev = new DXTextField
            {
                Key = "abbreviation",
                Title = "form.abbrev",
                Text = org?.Abbreviation,
                MinLength = 1,
                MaxLength = 5,
                Type = FieldType.AllCaps,
                Hint = HintType.RequiredRange,
                Help = "organization.abbreviation"
            };
            this.AddControl(abbrev, true, true);

            // Optional control
            DXTextField mascot = new DXTextField
            {
                Key = "mascot",
                Title = "organization.mascot",
                Text = org?.Mascot,
                MaxLength = 32,
                Type = FieldType.CapitalizeWords,
                Help = "organization.mascot"
            };
            this.AddControl(mascot, false, false);

            // Optional control
            DXTextField location = new DXTextField
            {
                Key = "location",
                Title = "form.location",
                Text = org?.Location,
                MinLength = 1,
                MaxLength = 64,
                Type = FieldType.CapitalizeWords,
                Help = "organization.location"
            };
            this.AddControl(location, false, false);

            // Optional control
            DXColorSelectorField color = new DXColorSelectorField
            {
                Key = "color",
                Title = "organization.color",
                SelectedValue = HasData && org.ColorValue.HasValue ? org.ColorValue : Organization.DefaultColor.ColorToUint(),
                Help = "organization.color"
            };
            // The selector starts at the stored ColorValue only when editing and one was saved,
            // otherwise at DefaultColor, so even an untouched form saves an explicit ColorValue.
            this.AddControl(color, false, false);

            // Optional control
            DXTextArea notes = new DXTextArea
            {
                Key = "notes",
                Title = "form.notes",
                Text = org?.Notes,
                MaxLength = 1024,
                Help = "organization.notes"
            };
            this.AddControl(notes, false, false);

            // A new entry passes a null image URL.
            this.SetImage(org?.ImageUrl);

            // Do the activation things
            this.Init();
        }

        /// <summary>
        /// Called when the player pressed the delete button.
        /// Deletes the data item and hides the form.
        /// </summary>
        protected override async void OnDeleteConfirmed()
        {
            // Organization.Delete deletes each team, removes the organization from its User's list
            // and clears the saved launch path, so it depends on User being set, either by
            // User.Populate or by the create branch of OnSaveTapped.
            base.OnDeleteConfirmed();
            await (data as Organization).Delete(true);
            // The form closes only after the cascading delete has been awaited.
            Shell.Instance.HideDataForm(true);
        }

        /// <summary>
        /// Called when the cancel button is tapped.
        /// Reverts the card back to its original display.
        /// </summary>
        /// <returns>The cancel tapped.</returns>
        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();
            Shell.Instance.HideDataForm(true);
        }

        /// <summary>
        /// Raises the save tapped event.
        /// </summary>
        protected override async void OnSaveTapped()
        {
            // Verify the network connection
            if (!ValidateConnection()) return;
            string type = GetString("type");
            string name = GetString("name");
            string abbrev = GetString("abbreviation");
            // The optional fields pass false, unlike the required type, name and abbreviation
            // above.
            string mascot = GetString("mascot", false);
            string location = GetString("location", false);
            uint color = GetColor("color", false);
            string notes = GetString("notes", false);

            // The check runs for a new entry or a rename; an unchanged name would otherwise match
            // the organization being edited. The lookup compares canonical forms, so a name
            // canonically equal to another organization's name is rejected.
            if (!HasData || name != (data as Organization).Name)
            {
                if (user.GetOrganizationByName(name) != null)
                {
                    // Returning here, before base.OnSaveTapped, leaves the form open with the
                    // error shown.
                    ShowUniqueError("organization", "user");
                    return;
                }
            }

            // Base save handling runs only once the connection and uniqueness checks have passed.
            base.OnSaveTapped();
            Organization org;

            // If we already have data, we have an existing entry
            if (HasData)
            {
                org = data as Organization;
                org.Type = type;
                org.Name = name;
                org.Abbreviation = abbrev;
                org.Mascot = mascot;
                org.Location = location;
                org.ColorValue = color;
                org.Notes = notes;

                // The image is saved before the update is written.
                await SaveImage(org);
                await org.Update();  
            }

            // Otherwise, it is a new entry
            else
            {
                org = new Organization();
                org.Type = type;
                org.Name = name;
                org.Abbreviation = abbrev;
                org.Mascot = mascot;
                org.Location = location;
                org.ColorValue = color;
                org.Notes = notes;
                // The stored UserId is what Organization.ReadOwned queries, so this organization
                // is found again the next time the user is populated.
                org.UserId = user.UniqueId;
                // The in-memory User link is needed later by Organization.Delete.
                org.User = user;

                await SaveImage(org);
                // The organization joins the user's list before Create runs, so the user's
                // organization list already includes it.
                user.Organizations.Add(org);
                await org.Create();
            }

            // Both branches await their writes before the form is hidden.
            Shell.Instance.HideDataForm(true);
        }
    }
}
