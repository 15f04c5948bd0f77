/*
 * Builds the create and edit form for a team. Gender, sport, name and, when the organization has a
 * level list, level are required, while league, division and notes are optional. On save it checks
 * the connection and that no other team of the organization has the name. It then either copies
 * the values onto the existing team and updates it, or builds a new team tied to the organization,
 * adds it to org.Teams and creates it. The image is saved before either write, and save, delete
 * and cancel all end by hiding the form.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;

namespace jalraDex
{
    /// <summary>
    /// Create and edit form for a team of an organization; with null data it creates.
    /// </summary>
    public class TeamForm : DXForm
    {
        /// <summary>
        /// The owning organization. It picks the level list, colors the image panel and, for new
        /// teams, supplies the id, owner and team list.
        /// </summary>
        private readonly Organization org;

        /// <summary>
        /// Club and high school organizations also choose a level from their own list; other
        /// organization types have no level.
        /// </summary>
        public TeamForm(Team team, Organization org) : base(team, "team", false, true, true)
        {
            this.org = org;
            // HasData tells edit from create, so team is dereferenced here only when it exists;
            // the later team?. reads cover the create case with null.
            header.Title = HasData ? team.Name : CreateHeader();
            imagePanel.Color = org.Color;

            AddControl(new DXSelectorField() { Key = "gender", Title = "team.gender", Items = "team.gender", SelectedItem = team?.Gender, Hint = HintType.Required, Help = "team.gender" }, true, true);

            // The same key that OnSaveTapped asks for, so the level control exists exactly when
            // the save reads it.
            string levelKey = GetLevelKey();
            if (levelKey != null)
            {
                AddControl(new DXSelectorField() { Key = "level", Title = "team.level", Items = levelKey, SelectedItem = team?.Level, Hint = HintType.Required, Help = levelKey }, true, true);
            }

            AddControl(new DXSelectorField() { Key = "sport", Title = "team.sport", Items = "team.sport", SelectedItem = team?.Sport, Hint = HintType.Required, Help = "team.sport" }, true, true);
            AddControl(new DXTextField() { Key = "name", Title = "form.name", Text = team?.Name, MinLength = 1, MaxLength = 64, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "team.name" }, true, true);

            AddControl(new DXTextField() { Key = "league", Title = "team.league", Text = team?.League, MaxLength = 64, Type = FieldType.CapitalizeWords, Help = "team.league" }, false, false);
            AddControl(new DXTextField() { Key = "division", Title = "team.division", Text = team?.Division, MaxLength = 64, Type = FieldType.CapitalizeWords, Help = "team.division" }, false, false);
            AddControl(new DXTextArea() { Key = "notes", Title = "form.notes", Text = team?.Notes, MaxLength = 1024, Help = "team.notes" }, false, false);

            SetImage(team?.ImageUrl);
            Init();
        }

        private string GetLevelKey()
        {
            // Club is checked first, so an organization flagged as both club and high school gets
            // the club levels.
            if (org.IsClub) return "team.level.club";
            if (org.IsHighSchool) return "team.level.hs";
            return null;
        }

        protected async override void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();

            Team team = data as Team;
            // The delete is awaited before the form is hidden.
            await team.Delete(true);

            Shell.Instance.HideDataForm(true);
        }

        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();

            Shell.Instance.HideDataForm(true);
        }

        protected async override void OnSaveTapped()
        {
            if (!ValidateConnection())
                return;

            string gender = GetString("gender", true);
            // Without a level list the level becomes null, which on edit clears any level the team
            // had before.
            string level = GetLevelKey() != null ? GetString("level", true) : null;
            string sport = GetString("sport", true);
            string name = GetString("name", true);
            string league = GetString("league", false);
            string division = GetString("division", false);
            string notes = GetString("notes", false);

            // Names are unique within the organization; an unchanged name does not clash with
            // itself.
            if (!HasData || name != (data as Team).Name)
            {
                // Example: renaming "Varsity" to "JV" while a "JV" team exists shows the unique
                // error and saves nothing; saving "Varsity" with its name unchanged skips this
                // lookup.
                if (org.GetTeamByName(name) != null)
                {
                    ShowUniqueError("team", "organization");
                    return;
                }
            }

            // Reached only after the connection and name checks pass, so a rejected save never
            // calls the base.
            base.OnSaveTapped();

            if (HasData)
            {
                Team team = data as Team;

                team.Gender = gender;
                team.Level = level;
                team.Sport = sport;
                team.Name = name;
                team.League = league;
                team.Division = division;
                team.Notes = notes;

                // SaveImage is awaited before the team is written.
                await SaveImage(team);

                await team.Update();
            }
            else
            {
                Team team = new Team()
                {
                    Gender = gender,
                    Level = level,
                    Sport = sport,
                    Name = name,
                    League = league,
                    Division = division,
                    Notes = notes,
                    OrganizationId = org.UniqueId,
                    OwnerId = org.UserId,
                    Organization = org
                };

                await SaveImage(team);

                // Added before Create so the page lists it while it is saved
                org.Teams.Add(team);
                await team.Create();
            }

            // Runs after either branch has finished its awaited write.
            Shell.Instance.HideDataForm(true);
        }
    }
}
