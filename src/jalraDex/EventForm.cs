/*
 * Builds the form that creates or edits an event, then turns its field values back into an Event
 * on save. An existing event fills every field; a new one defaults to a practice starting at the
 * current time rounded with a 15-minute step and lasting 60 minutes. Saving either updates the
 * passed event in place or creates a new one linked to the season and added to its event list,
 * then closes the form.
 */
using System;
using TorvoVik;
using TorvoVik.UI.Form;
using Xamarin.Forms;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class EventForm : DXForm
    {
        private readonly Season season;

        public EventForm(Event evt, Season season)
            : base(evt, "event", false)
        {
            this.season = season;

            // An existing event shows its long name on tablets and its short name otherwise; a new
            // event gets the form's own header.
            header.Title = HasData ? DXDevice.IsTablet ? evt.Name : evt.ShortName : CreateHeader();

            imagePanel.Color = season.Color;

            // Once an event has started, type, date, start and duration are locked, while coach,
            // statistician, venue and notes stay editable.
            bool edit = HasData && !evt.IsNew;
            string type = HasData ? evt.Type : Event.PracticeKey;

            AddControl(new DXSelectorField
            {
                Key = "type",
                Title = "form.type",
                Items = "event.type",
                SelectedItem = type,
                Hint = HintType.Required,
                Help = "event.type",
                IsDisabled = edit
            });

            // A new event starts from now, rounded with a 15-minute step; the start picker below
            // takes its time of day from this same value.
            DateTime date = HasData ? evt.LocalStartTime : DXUtils.RoundToTime(DateTimeOffset.Now, 15);

            AddControl(new DXPicker
            {
                Key = "date",
                Title = "event.date",
                Date = date,
                Type = PickerType.Date,
                Hint = HintType.Required,
                Help = "event.date",
                IsDisabled = edit
            });

            TimeSpan start = DXUtils.TimeSpanFromDate(date);

            AddControl(new DXPicker
            {
                Key = "start",
                Title = "event.start",
                Time = start,
                Type = PickerType.Time,
                Hint = HintType.Required,
                Help = "event.start",
                IsDisabled = edit
            });

            int duration = HasData ? evt.Duration : 60;

            AddControl(new DXPicker
            {
                Key = "duration",
                Title = "event.duration",
                Type = PickerType.Duration,
                Duration = TimeSpan.FromMinutes(duration),
                Hint = HintType.Duration,
                Help = "event.duration",
                IsDisabled = edit
            });

            AddControl(new DXSelectorField
            {
                Key = "coach",
                Title = "event.coach",
                Objects = season.CoachList,
                SelectedObject = evt?.Coach,
                Help = "event.coach"
            }, false, false);

            AddControl(new DXSelectorField
            {
                Key = "stat",
                Title = "event.stat",
                Objects = season.StatisticianList,
                SelectedObject = evt?.Statistician,
                Help = "event.stat"
            }, false, false);

            AddControl(new DXSelectorField
            {
                Key = "venue",
                Title = "event.venue",
                Objects = season.VenueList,
                SelectedObject = evt?.Venue,
                Help = "event.venue"
            }, false, false);

            AddControl(new DXTextArea
            {
                Key = "notes",
                Title = "form.notes",
                Text = evt?.Notes,
                MaxLength = 1024,
                Help = "event.notes"
            }, false, false);

            SetImage(evt?.ImageUrl);

            Init();

            // Saving is blocked for non-admins in a sample season, the same rule as
            // Event.CanCreate.
            buttons.SaveEnabled = !season.IsSample || Shell.CurrentUser.IsAdmin;
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();

            // remove true also takes the event out of the season's list, once its activities,
            // their stats and caches have been deleted.
            await (data as Event).Delete(true);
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

            // Update the data object with any changes
            string type = GetString("type") ?? Event.PracticeKey;

            DateTimeOffset date = GetDate("date").Date;
            TimeSpan start = GetTime("start");

            int duration = GetDuration("duration");

            // The date at midnight plus the picked time: a date at 00:00 plus 18:30 gives 18:30 on
            // that day.
            DateTimeOffset startTime = date.Add(start);

            string notes = GetString("notes", false);

            Coach coach = GetObject("coach", false) as Coach;
            Statistician stat = GetObject("stat", false) as Statistician;
            Venue venue = GetObject("venue", false) as Venue;

            if (HasData)
            {
                Event evt = data as Event;

                evt.Type = type;
                evt.StartTime = startTime;
                evt.Duration = duration;
                evt.Notes = notes;

                // Both the ids, which are stored, and the objects, which are not, are set so the
                // in-memory event matches without another populate; an empty selection clears
                // both.
                evt.CoachId = coach?.UniqueId;
                evt.StatisticianId = stat?.UniqueId;
                evt.VenueId = venue?.UniqueId;

                evt.Coach = coach;
                evt.Statistician = stat;
                evt.Venue = venue;

                await SaveImage(evt);

                await evt.Update();
            }
            else
            {
                var evt = new Event
                {
                    Type = type,
                    StartTime = startTime,
                    Duration = duration,
                    Notes = notes,

                    CoachId = coach?.UniqueId,
                    StatisticianId = stat?.UniqueId,
                    VenueId = venue?.UniqueId,

                    Coach = coach,
                    Statistician = stat,
                    Venue = venue,

                    SeasonId = season.UniqueId,
                    Season = season
                };

                await SaveImage(evt);

                // The new event goes into the season's in-memory list as well as into the store.
                season.Events.Add(evt);
                await evt.Create();
            }

            Shell.Instance.HideDataForm(true);
        }
    }
}
