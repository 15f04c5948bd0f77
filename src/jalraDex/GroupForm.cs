/*
 * Edits an existing group or creates a new one in a season: name, sort and description fields sit
 * in the base form, while a GroupBuilder holds the player picks and is shown instead of the
 * secondary list. Init must run after construction, since it gives the builder the read-only state
 * and the group's players. Validity and changes combine the fields with the builder, and saving
 * writes both back before the form closes.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;

namespace jalraDex 
{
    public class GroupForm : DXForm
    {
        private readonly GroupBuilder builder;
        private readonly Season season;

		public GroupForm(Group group, Season season) : base(group, "group", false, true, true) 
        {
            this.season = season;

            // HasData tells an edit from a create; a new group takes CreateHeader's title instead
            // of a name.
            header.Title = HasData ? group.Name : CreateHeader();
			imagePanel.Color = season.Color;

            AddControl(new DXTextField
			{
				Key = "name",
				Title = "form.name",
				Text = group?.Name,
				MinLength = 1,
				MaxLength = 32,
				Type = FieldType.CapitalizeWords,
				Hint = HintType.RequiredMin,
				Help = "group.name"
			}, true, true);

			// New groups start sorted and existing ones keep their flag; the same value seeds the
			// builder below.
			var sort = !HasData || group.IsSorted;
			AddControl(new DXCheckboxField
			{
				Key = "sort",
				Text = "group.sort",
				Checked = sort,
				Help = "group.sort",
				CheckboxToggled = OnSortChanged
			}, true, true);

            AddControl(new DXTextArea
			{
				Key = "desc",
				Title = "form.desc",
				Text = group?.Description,
				MaxLength = 1024,
				Help = "group.desc"
			}, true, false);

			SecondaryList.Color = DXStyle.Accent1;

			builder = new GroupBuilder(this, season)
            {
                IsSorted = sort
            };

			SetImage(group?.ImageUrl);
        }

        public override void Init()
        {
			base.Init();

            var group = data as Group;

            builder.Init(IsReadOnly);
            // For a new group this passes null, since data holds no group.
            builder.SetPlayers(group?.Players);
        }

		public override bool IsValid()
        {
            // Both must pass: the field checks and the builder's own check.
            return base.IsValid() && builder.IsValid();
        }

		protected override bool HasChanges()
        {
            return base.HasChanges() || builder.HasChanges;
        }

		protected override async void OnDeleteConfirmed()
		{
			base.OnDeleteConfirmed(); 

			var group = data as Group;
			await group.Delete(true);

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

			var name = GetString("name", true);
			// The values are read once before the branch, so edit and create store the same
			// fields.
			var sort = GetBool("sort", true);
			var desc = GetString("desc", true);
            var ids = builder.GetPlayerKeys();

			Group group;
            if (HasData)
			{
				group = data as Group;

				group.Name = name;
				group.IsSorted = sort;
				group.Description = desc;
				group.PlayerIds = ids;
                // Populate runs after PlayerIds is set and before the image and the group are
                // saved.
                group.Populate(season);

                await SaveImage(group);
				await group.Update();
			}
			else
			{
                group = new Group 
				{ 
					Name = name,
					IsSorted = sort,
					Description = desc,
					PlayerIds = ids,
					SeasonId = season.UniqueId
				};

                group.Populate(season);

                await SaveImage(group);

				// The group joins the season's list before Create is awaited.
				season.Groups.Add(group);
				await group.Create();
			}

			Shell.Instance.HideDataForm(true);
        }

        private void OnSortChanged()
		{
            var sortField = GetControl("sort", true) as DXCheckboxField;

            // Keeps the builder's sorting in step with the checkbox as it is toggled.
            builder.IsSorted = sortField.Checked;
        }

        public override void UpdateLayout(LayoutType type)
        {
			base.UpdateLayout(type);
            builder.UpdateLayout(type);
        }

        protected override void Landscape()
        {
            base.Landscape();

            // Each layout override lets the base arrange the form first, then takes the secondary
            // list view out and puts the builder in the layout instead, at (2, 1) here and at (1,
            // 2) in portrait.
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
            // In the mobile portrait layout the builder is added with no cell given.
            LayoutP.Add(builder);
        }
    }
}
