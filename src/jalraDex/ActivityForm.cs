/*
 * Builds the create-or-edit form for one activity of an event and saves it back. Choosing a
 * template resets the assign choices and the duration. Choosing group assignment adds one group
 * selector per drill group, keyed group1 upward. Saving checks that the activity fits inside the
 * event's time window and turns the picked time into a minute offset from the event start. It then
 * updates the existing activity or creates a new one and closes the form.
 */
using System;
using System.Linq;
using TorvoVik.Data.Model;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
using static TorvoVik.UI.Form.DXFormControl;

namespace jalraDex
{
    public class ActivityForm : DXForm
    {
        private readonly Event evt;

        public ActivityForm(Activity activity, Event evt) : base(activity, "activity", false, true, true)
        {
            this.evt = evt;
            // Activities that have left the new state are locked, so their type, time, template,
            // assignment and groups can't change. The new card passes a null activity, hence the
            // null-conditional reads.
            var isEdit = HasData && !activity.IsNew;
            var drill = activity?.Drill;

            this.header.Title = HasData ? activity.Name : CreateHeader();
            this.imagePanel.Color = evt.Season.Color;

            var type = HasData ? activity.Type : "drill";
            var typeField = new DXSelectorField { Key = "type", Title = "form.type", Items= "activity.type", SelectedItem = type, Hint = HintType.Required, Help = "activity.type", IsDisabled = isEdit };
            AddControl(typeField, true, true);

            // A new activity's start defaults to the event's last activity time and its duration
            // to 10 minutes. Only the time of day is kept, because saving adds it to the event's
            // date.
            var startTime = DXUtils.TimeSpanFromDate(HasData ? activity.StartTime : evt.GetLastActivityTime());
            var start = new DXPicker { Key = "start", Title = "activity.start", Time = startTime, Type = PickerType.Time, Hint = HintType.Required, Help = "activity.start", IsDisabled = isEdit };
            AddControl(start, true, true);

            int durationMin = HasData ? activity.Duration : 10;
            var duration = new DXPicker { Key = "duration", Title = "activity.duration", Type = PickerType.Duration, Duration = TimeSpan.FromMinutes(durationMin), Hint = HintType.Duration, Help = "activity.duration", IsDisabled = isEdit };
            AddControl(duration, true, true);

            var templateField = new DXSelectorField
                                     {
                                         Key = "template", Title = "activity.template", Objects = evt.Season.DrillList, SelectedObject = drill,
                                         Hint = HintType.Required, Help = "activity.template", IsDisabled = isEdit, ControlChanged = OnTemplateChanged
                                     };
            AddControl(templateField, true, true);
            // A new form marks the template control as an error, so the form reads as incomplete
            // until a drill is picked.
            GetControl("template").SetState(HasData ? ControlState.Normal : ControlState.Error); // force template selected

            // Hidden for a new activity until a template is chosen, because OnTemplateChanged
            // builds its choices from the drill's group count and then shows it.
            var groupField = new DXSelectorField
                                  {
                                      Key = "assign", Title = "activity.assign", Items = "activity.assign", SelectedItem = activity?.AssignType,
                                      Hint = HintType.Required, Help = "activity.assign", IsDisabled = isEdit, IsVisible = HasData, ControlChanged = OnAssignChanged
                                  };
            AddControl(groupField, true, true);
            // Runs the assign handler once by hand, so an activity already assigned by group gets
            // its group selectors filled from its saved ids.
            OnAssignChanged();

            var notes = new DXTextArea { Key = "notes", Title = "form.notes", Text = activity?.Notes, MaxLength = 1024, Help = "activity.notes" };
            AddControl(notes, false, false);

            SetImage(activity?.ImageUrl);

            Init();
        }

        /// <summary>
        /// Rejects a start before the event starts or an end after the event ends. For an event
        /// from 18:00 to 19:30, a 19:20 start with 15 minutes ends at 19:35 and fails the second
        /// check. Each failure shows an alert naming the event bound and marks the start control,
        /// not duration, as the error.
        /// </summary>
        private bool ValidateTime(DateTimeOffset start, int duration)
        {
            var valid = false;
            if (start.CompareTo(evt.StartTime) < 0)
            {
                DXAlert.ShowError("activity.singular", "activity.err.start", DXUtils.TimeFromDate(evt.StartTime), OnErrorConfirmed);
                SetState("start", ControlState.Error);
            }
            else if (start.Add(TimeSpan.FromMinutes(duration)).CompareTo(evt.EndTime) > 0)
            {
                DXAlert.ShowError("activity.singular", "activity.err.duration", DXUtils.TimeFromDate(evt.EndTime), OnErrorConfirmed);
                SetState("start", ControlState.Error);
            }
            else
            {
                valid = true;
            }
            return valid;
        }

        /// <summary>
        /// After the user confirms an error alert, the form is reset and the global spinner stops,
        /// so the form can be used again.
        /// </summary>
        private void OnErrorConfirmed()
        {
            Reset();
            DXSpinner.Instance.Stop();
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();
            await ((Activity)data).Delete(true);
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
            var type = GetString("type") ?? "drill";
            var start = GetTime("start");
            var duration = GetDuration("duration");
            var local = evt.LocalStartTime;
            // The event's local date plus the picked time of day gives the absolute start. For a
            // local date at midnight and a picked 18:45, actualStart is 18:45 on that day.
            DateTimeOffset startDate = local.Date;
            var actualStart = startDate.Add(start);
            if (ValidateTime(actualStart, duration))
            {
                // The activity stores its start as whole minutes after the event start: an 18:30
                // event and an 18:45 start give 15. The int cast drops any partial minute.
                int offset = (int)actualStart.Subtract(evt.StartTime).TotalMinutes;
                var template = GetObject("template") as Drill;
                var assignType = GetString("assign");
                var notes = GetString("notes", false);
                Activity activity;
                if (HasData)
                {
                    activity = data as Activity;
                    activity.Type = type;
                    activity.StartOffset = offset;
                    activity.Duration = duration;
                    activity.AssignType = assignType;
                    activity.Notes = notes;
                    activity.DrillId = template?.UniqueId;
                    activity.Drill = template;
                    // AssignType must already be set here, because SaveGroups reads it to decide
                    // whether to collect group ids.
                    SaveGroups(activity);
                    await SaveImage(activity);
                    await activity.Update();
                }
                else
                {
                    activity = new Activity
                    {
                        Type = type,
                        StartOffset = offset,
                        Duration = duration,
                        AssignType = assignType,
                        Notes = notes,
                        DrillId = template?.UniqueId,
                        Drill = template,
                        EventId = evt.UniqueId,
                        Event = evt,
                    };
                    SaveGroups(activity);
                    await SaveImage(activity);
                    // The new activity joins the event's list before Create runs, so the event
                    // holds it as soon as the form closes.
                    evt.Activities.Add(activity);
                    await activity.Create();
                }
                Shell.Instance.HideDataForm(true);
            }
        }

        /// <summary>
        /// Rebuilds GroupTemplateIds from the group1 to groupN selectors in order, so entry i-1
        /// belongs to group i, the same position AddGroups reads back on edit. Any other assignment
        /// leaves the list empty.
        /// </summary>
        private void SaveGroups(Activity activity)
        {
            activity.GroupTemplateIds.Clear();
            if (activity.AssignType == "group")
            {
                for (int i = 1; i <= activity.GroupCount; i++)
                {
                    var field = GetControl($"group{i}") as DXSelectorField;
                    var group = field.SelectedObject as Group;
                    activity.GroupTemplateIds.Add(group.UniqueId);
                }
            }
        }

        private void OnTemplateChanged()
        {
            var activity = data as Activity;
            var templateField = GetControl("template") as DXSelectorField;
            var assignField = GetControl("assign") as DXSelectorField;
            var durationField = GetControl("duration") as DXPicker;
            var drill = templateField.GetObject() as Drill;
            assignField.Items = "activity.assign";
            assignField.SelectedItem = "blank";
            var groupCount = drill.GroupCount;
            // A drill with exactly one group loses the random choice.
            if (groupCount == 1)
            {
                assignField.RemoveItem("activity.assign", "random");
            }
            // Previous is offered only when the event has an earlier activity with the same group
            // count. No earlier activity, or a 2-group activity before a 3-group drill, removes
            // it.
            var prev = evt.GetPrevActivity(activity);
            if (prev == null || prev.GroupCount != groupCount)
            {
                assignField.RemoveItem("activity.assign", "previous");
            }
            assignField.IsDisabled = false;
            assignField.IsVisible = true;
            durationField.Duration = drill.DurationTime;
            UpdateSave();
        }

        /// <summary>
        /// Group assignment adds one selector per group of the chosen drill; any other choice
        /// removes all group selectors.
        /// </summary>
        private void OnAssignChanged()
        {
            var field = GetControl("assign") as DXSelectorField;
            if (field.SelectedItem == "group")
            {
                var templateField = GetControl("template") as DXSelectorField;
                var template = templateField.GetObject() as Drill;
                AddGroups(template.GroupCount);
            }
            else
            {
                RemoveGroups();
            }
            // The field has its own handler, so no FormControl.Changed message updates SAVE.
            UpdateSave();
        }

        private void AddGroups(int count)
        {
            var activity = data as Activity;
            var season = evt.Season;
            // Every selector lists the season's groups sorted by name, and the count of this list
            // decides the automatic pick below.
            var groups = season.GroupList.OrderBy(g => g.ObjectName).ToList();
            var isEdit = HasData && !activity.IsNew;

            for (int i = 1; i <= count; i++)
            {
                // On edit, GroupTemplateIds is read by position; it is empty for every assignment
                // but a saved group, so a missing entry gives no group.
                var uniqueId = HasData ? activity.GroupTemplateIds.ElementAtOrDefault(i - 1) : null;
                var group = season.GetGroup(uniqueId);
                var title = string.Format("{0} {1}", DXString.Get("group.singular"), i);
                // Init runs before AddControl. Locked activities get disabled selectors, so their
                // saved groups can't change.
                var field = new DXSelectorField { Key = $"group{i}", TitleRaw = title, Objects = groups, SelectedObject = group, Hint = HintType.Required, Help = "activity.group", HasClear = false, HideClear = true, IsDisabled = isEdit };
                field.Init();
                AddControl(field, true, true);
                if (group == null)
                {
                    // A field without a group (every field of a new activity) gets a lone season
                    // group automatically; otherwise it stays in error until the user chooses one.
                    if (groups.Count == 1)
                    {
                        field.SelectedObject = groups[0];
                        field.SetState(ControlState.Normal);
                    }
                    else
                    {
                        field.SelectedObject = null;
                        field.SetState(ControlState.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The sweep covers every key up to Activity.MaxGroups, not only the count last added, so
        /// switching to a drill with fewer groups leaves no extra selectors behind.
        /// </summary>
        private void RemoveGroups()
        {
            // Keys group1 to group4, as AddGroups numbers its fields.
            for (int i = 1; i <= Activity.MaxGroups; i++)
            {
                var field = GetControl($"group{i}");
                RemoveControl(field, true);
            }
        }
    }
}
