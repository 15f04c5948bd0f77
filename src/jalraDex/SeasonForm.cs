/*
 * Form for creating or editing a season of one team. The constructor fills the date, name and text
 * controls from the season or from defaults. OnControlChanged keeps the end date after the start
 * date. OnSaveTapped checks that the name is unique within the team, then either updates the
 * season or creates a new one under a purchase allocation. Save, cancel and delete each close the
 * form through Shell when they finish.
 */
using System;

using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class SeasonForm : DXForm
    {
        /// <summary>
        /// The owning team, used for the name check, the default end date and for attaching a new
        /// season.
        /// </summary>
        private readonly Team team;

        public SeasonForm(Season season, Team team) : base(season, "season", false, true, true)
        {
            this.team = team;
            header.Title = HasData ? season.Name : CreateHeader();
            imagePanel.Color = team.Color;

            DateTimeOffset now = DXUtils.Now();

            DateTimeOffset start = HasData ? season.StartDate : now;
            AddControl(new DXPicker() { Key = "start", Title = "season.start", Date = start.LocalDateTime, Type = PickerType.Date, Hint = HintType.Required, Help = "season.start" }, true, true);

            // Without a season, the end defaults to the start plus six months for a club
            // organization, or three months otherwise.
            DateTimeOffset end = HasData ? season.EndDate : start.AddMonths(team.Organization.IsClub ? 6 : 3);
            AddControl(new DXPicker() { Key = "end", Title = "season.end", Date = end.LocalDateTime, Type = PickerType.Date, Hint = HintType.Date, Help = "season.end" }, true, true);

            // The name must be between 2 and 64 characters long.
            AddControl(new DXTextField() { Key = "name", Title = "form.name", Text = season?.Name, MinLength = 2, MaxLength = 64, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "season.name" }, true, true);
            AddControl(new DXTextField() { Key = "desc", Title = "form.desc", Text = season?.Description, MinLength = 1, MaxLength = 256, Help = "season.desc" }, false, false);
            AddControl(new DXTextField() { Key = "result", Title = "season.result", Text = season?.Result, MaxLength = 64, Type = FieldType.CapitalizeWords, Help = "season.result" }, false, false);
            AddControl(new DXTextArea() { Key = "notes", Title = "form.notes", Text = season?.Notes, MaxLength = 1024, Help = "season.notes" }, false, false);

            SetImage(season?.ImageUrl);
            Init();
        }

        protected async override void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();

            Season season = data as Season;
            // Deleting with remove true also drops the season from the team's list before the form
            // closes.
            await season.Delete(true);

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

            DateTimeOffset start = GetDate("start", true);
            DateTimeOffset end = GetDate("end", true);
            string name = GetString("name", true);
            string desc = GetString("desc", false);
            string result = GetString("result", false);
            string notes = GetString("notes", false);

            // The uniqueness check runs for a new season or a renamed one, so saving an unchanged
            // name does not collide with the season itself.
            if (!HasData || name != (data as Season).Name)
            {
                if (team.GetSeasonByName(name) != null)
                {
                    ShowUniqueError("season", "team");
                    return;
                }
            }

            base.OnSaveTapped();

            if (HasData)
            {
                Season season = data as Season;

                season.StartDate = start;
                season.EndDate = end;
                season.Name = name;
                season.Description = desc;
                season.Result = result;
                season.Notes = notes;

                await SaveImage(season);

                await season.Update();
            }
            else
            {
                Season season = new Season()
                {
                    StartDate = start,
                    EndDate = end,
                    Name = name,
                    Description = desc,
                    Result = result,
                    Notes = notes,
                    TeamId = team.UniqueId,
                    Team = team
                };
                // A new season is created only if a purchase slot is allocated. When Allocate
                // returns null, an error is shown, nothing is saved, and the form still closes
                // below.
                season.PurchaseId = await PurchaseEngine.Allocate();
                if (season.PurchaseId != null)
                {
                    await SaveImage(season);

                    // The season joins the team's list before it is written to the store.
                    team.Seasons.Add(season);
                    await season.Create();
                }
                else
                {
                    DXAlert.ShowError("season.singular", "purchase.err.season");
                }
            }

            Shell.Instance.HideDataForm(true);
        }

        protected override void OnControlChanged(DXFormControl control)
        {
            base.OnControlChanged(control);

            switch (control.Key)
            {
                case "start":
                case "end":
                    DXPicker start = GetControl("start", true) as DXPicker;
                    if (start != null)
                    {
                        DXPicker end = GetControl("end", true) as DXPicker;
                        if (end != null)
                        {
                            // The end date must be strictly later than the start; the same day
                            // marks the end picker invalid, after which the whole form is
                            // revalidated.
                            end.IsValidValue = end.Date.CompareTo(start.Date) > 0;
                            end.UpdateState(true);
                            IsValid();
                        }
                    }
                    break;
            }
        }
    }
}
