/*
 * Edits an existing drill or creates a new one for a season. The constructor fills the fields from
 * the drill, or from defaults when the drill is null. A DrillBuilder beside the fields holds the
 * drill's metric selection. Init must run after construction so the builder is set up and loaded
 * with the drill's metrics. Validation and change tracking combine the base form with the builder.
 * Saving copies the field values and the builder's metric keys onto the drill, updates or creates
 * it on the server, then closes the form with a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillForm : DXForm
    {
        /// <summary>
        /// Metric picker that takes the secondary list's place in every layout. It also takes part
        /// in validation, change detection and saving.
        /// </summary>
        readonly DrillBuilder builder;
        readonly Season season;

        public DrillForm(Drill drill, Season season) : base(drill, "drill")
        {
            this.season = season;
            // An existing drill shows its own name in the header; a new drill gets CreateHeader's
            // title instead.
            header.Title = HasData ? drill.Name : CreateHeader();
            imagePanel.Color = season.Color;

            // Category list
            AddControl(new DXSelectorField()
            {
                Key = "category",
                Title = "form.category",
                CustomItems = Sports.GetCategories(season.Team),
                SelectedItem = drill?.Category,
                Hint = HintType.Required,
                Help = "drill.category",
            }, true, true);

            // Other category text field
            AddControl(new DXTextField()
            {
                Key = "other",
                Title = "drill.other",
                Text = string.Empty,
                MinLength = 1,
                MaxLength = 32,
                Type = FieldType.CapitalizeWords,
                Hint = HintType.RequiredRange,
                Help = "drill.other",
                IsVisible = false,
            }, true, false);

            // Name text field
            AddControl(new DXTextField()
            {
                Key = "name",
                Title = "form.name",
                Text = drill?.Name,
                MinLength = 1,
                MaxLength = 64,
                Type = FieldType.CapitalizeWords,
                Hint = HintType.RequiredMin,
                Help = "drill.name",
            }, true, true);

            // A new drill starts with one group. The stepper keeps the count between 1 and
            // Activity.MaxGroups with no wrap-around.
            int groups = HasData? drill.GroupCount: 1;
            AddControl(new DXStepper()
            {
                Key = "groups",
                Title = "drill.groups",
                Number = groups,
                MinValue = 1,
                MaxValue = Activity.MaxGroups,
                Step = 1,
                IsLooping = false,
                Help = "drill.groups",
            });

            // The drill stores its duration as whole minutes, so an existing value is turned back
            // into a TimeSpan: 15 becomes 00:15:00. A new drill starts at Drill.DefaultDuration.
            TimeSpan? duration = HasData ? TimeSpan.FromMinutes(drill.Duration) : Drill.DefaultDuration;
            AddControl(new DXPicker()
            {
                Key = "duration",
                Title = "drill.duration",
                Type = PickerType.Duration,
                Duration = duration,
                Hint = HintType.Duration,
                Help = "drill.duration",
            });

            AddControl(new DXTextArea()
            {
                Key = "desc",
                Title = "form.desc",
                Text = drill?.Description,
                MaxLength = 1024,
                Help = "drill.desc"
            }, true, false);

            SecondaryList.Color = DXStyle.Accent1;
            // Created only after every field is added. It stays empty until Init hands it the
            // read-only flag and the metrics.
            builder = new DrillBuilder(this, season);
            SetImage(drill?.ImageUrl);
        }

        #region init

        /// <summary>
        /// The page calls this after construction. The builder gets the read-only flag before it
        /// receives the drill's metrics, which are null for a new drill.
        /// </summary>
        public override void Init()
        {
            base.Init();

            var drill = data as Drill;
            builder.Init(IsReadOnly);
            builder.SetMetrics(drill?.Metrics);
        }

        #endregion

        #region check

        public override bool IsValid()
        {
            var otherField = GetControl("other") as DXTextField;
            bool isOtherCategory = otherField.IsVisible;

            // The other-name field counts only while it is visible. The expression reduces to
            // three checks: the builder is valid, the base form is valid, and, when Other was
            // chosen, the typed name is valid too.
            return builder.IsValid() && ((isOtherCategory && otherField.IsValid() && base.IsValid()) || (!isOtherCategory && base.IsValid()));
        }

        protected override bool HasChanges()
        {
            // Metric selection changes live only in the builder, so they are checked alongside the
            // field changes.
            return base.HasChanges() || builder.HasChanges;
        }

        #endregion

        #region events

        protected override void OnDeleteTapped()
        {
            var drill = data as Drill;
            // Looks for an activity in the season that uses this drill. Only a drill without one
            // goes through normal deletion.
            var activity = season.FindActivity(drill);

            // No activities, just perform normal deletion
            if (activity == null)
            {
                base.OnDeleteTapped();
                return;
            }

            // There is an activity, ask the user what to do.
            string month = DXUtils.MonthFromDate(activity.StartTime, false);
            DXAlert.ShowError(
                                "drill.singular",
                                "drill.err.exist",
                                month,
                                buttons.ResetDelete);
        }

        protected override async void OnDeleteConfirmed()
        {
            base.OnDeleteConfirmed();

            var drill = data as Drill;

            // Delete from server first
            await drill.Delete(true);
            // The form closes and the page refreshes only after the server delete has finished.
            Shell.Instance.HideDataForm(refresh: true);
        }

        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();
            Shell.Instance.HideDataForm(refresh: true);
        }

        protected override async void OnSaveTapped()
        {
            base.OnSaveTapped();

            // With "Other" chosen, the typed name is the category, under the key the team's
            // category list files it by.
            string category = GetObject("category") as string;
            // other stays empty unless the Other field was shown and filled in, so in that case
            // the selector's value remains the category.
            string other = GetString("other");
            if (!string.IsNullOrEmpty(other))
            {
                category = other.ToCanonical(true);
            }
            string name = GetString("name");
            // The stepper and the duration picker both start with a value, and the casts below
            // rely on that.
            int? groupCount = GetInt("groups");
            int? duration = GetDuration("duration");
            string description = GetString("desc");

            // Get metric keys
            List<string> keys = builder.GetMetricKeys();

            Team team = season.Team;

            if (HasData)
            {
                var drill = data as Drill;

                drill.Category = category;
                drill.Name = name;
                drill.GroupCount = (int)groupCount;
                drill.Duration = (int)duration;
                drill.Description = description;

                // Metric keys are written onto the drill before Update or Create, so the server
                // call carries them.
                drill.SaveMetrics(keys);

                // Add a new category if the string is valid and does not already exist.
                await team.AddCategory(other);
                await SaveImage(drill);
                await drill.Update();
            }
            else
            {
                var drill = new Drill()
                {
                    Category = category,
                    Name = name,
                    GroupCount = (int)groupCount,
                    Duration = (int)duration,
                    Description = description,
                    SeasonId = season.UniqueId,
                    Season = season                  
                };

                drill.SaveMetrics(keys);

                // Add a new category if the string is valid and does not already exist.
                await team.AddCategory(other);
                await SaveImage(drill);

                // The new drill joins the season's list before Create is awaited.
                season.Drills.Add(drill);
                await drill.Create();
            }

            Shell.Instance.HideDataForm(refresh: true);
        }

        protected override void OnControlChanged(DXFormControl control)
        {
            base.OnControlChanged(control);

            // Only the category selector needs handling beyond the base form.
            if (control.Key == "category")
            {
                ChangeCategory(control);
            }
        }

        private void ChangeCategory(DXFormControl control)
        {
            var selectorField = control as DXSelectorField;

            // Picking Other swaps the selector for the free-text field. The field starts in the
            // error state because its text is still empty.
            if (selectorField.SelectedItem == Sports.Other)
            {
                var otherField = GetControl("other") as DXTextField;

                control.IsVisible = false;
                otherField.IsVisible = true;
                otherField.SetState(DXFormControl.ControlState.Error);
            }
        }
        #endregion
        #region layout

        public override void UpdateLayout(LayoutType type)
        {
            base.UpdateLayout(type);
            // The builder lays itself out for the same layout type as the form.
            builder.UpdateLayout(type);
        }

        protected override void Landscape()
        {
            base.Landscape();

            // Each layout removes the secondary list's view and puts the builder in its place: at
            // (2, 1) in landscape and (1, 2) in portrait.
            Layout.Remove(SecondaryList.View);
            Layout.Add(builder, 2, 1);
        }

        protected override void Portrait()
        {
            base.Portrait();

            Layout.Remove(SecondaryList.View);
            Layout.Add(builder, 1, 2);
        }

        protected override void MobileLandscape()
        {
            base.MobileLandscape();

            LayoutL.Remove(SecondaryList.View);
            LayoutL.Add(builder, 2, 1);
        }

        protected override void MobilePortrait()
        {
            base.MobilePortrait();

            LayoutP.Remove(SecondaryList.View);
            // In mobile portrait the builder is added with no position given.
            LayoutP.Add(builder);
        }
        #endregion
    }

}
