/*
 * Builds one 40-high player row for a PlayerList: an optional drag handle and checkbox, then the
 * player's image, name and number badge. The optional columns follow the list's HasReorder and
 * HasSelect at the moment the row is built, and the checkbox binds two-way to the item's
 * IsSelected and calls back to the list when toggled. Image, name and badge fade together through
 * the item's Opacity.
 */
using System;

using Syncfusion.XForms.Buttons;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control.Checkbox;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Control.List;
using TorvoVik.UI.Layout;

namespace jalraDex 
{
    public class PlayerListTemplate : DXContent 
    {
        /// <summary>
        /// PlayerList uses this height for its rows, its swipe-delete width and its view height.
        /// </summary>
        public const double RowHt = 40;

        private readonly Action callback;

        public PlayerListTemplate(PlayerList list, Action callback) 
        {
            this.callback = callback;

			var isIOS = DXDevice.IsIOS;

			BackgroundColor = DXStyle.Light4;
            Padding = 0;

			const double pad = 12;
			const double iconHt = 34;
			const double badgeHt = 28;
			const double nameFt = 16;
			const double badgeFt = 15.2;

            var grid = new DXGridLayout
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 6
            };

			var hasReorder = list.HasReorder;
			if (hasReorder)
            {
				var reorderIcon = new DXIcon
				{
					Resource = "drag",
					IconColor = DXStyle.Light1,
					Size = iconHt * 0.8,
                    Margin = new Thickness(8, 4, 0, 0),
					Horizontal = LayoutOptions.Center,
					Vertical = LayoutOptions.Center
				};

				// Each optional column is 34 wide; the handle inside it is drawn at 80% of that.
				grid.AddFixedColumn(iconHt);
				grid.Add(reorderIcon, 0, 0);
			}

			var hasSelect = list.HasSelect;
			if (hasSelect)
			{
				var checkbox = new DXCheckbox
				{
					IsTriState = false,
                    SelectedColor = DXStyle.Positive,
                    Margin = new Thickness(hasReorder ? 3 : 7, 1, 0, 0),
					Horizontal = LayoutOptions.Center,
					Vertical = LayoutOptions.Center,
					ValueChanged = OnSelectionChanged
				};
				checkbox.SetBinding(ToggleButton.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);

				grid.AddFixedColumn(iconHt);
				// The checkbox column was just added, so ColumnCount - 1 is 1 with a handle before
				// it and 0 without one.
				grid.Add(checkbox, grid.ColumnCount - 1, 0);
			}

			var icon = new DXImageArea
			{
                DefaultIcon = "player",
                IconAdjust = new Size(2, 1)
			};
			icon.SetImage((byte[])null);
            icon.SetSize(RowHt, RowHt, 0.8);
			icon.SetBinding(DXImageArea.ImageUrlProperty, "ImageUrl");
			icon.SetBinding(DXImageArea.ColorProperty, "Color");
			icon.SetBinding(OpacityProperty, "Opacity");

            var name = new DXLabel
			{
				TextColor = DXStyle.Dark1,
				FontResource = DXLabel.FontType.RobotoBold,
				FontSize = nameFt,
				LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap,
                VAlign = TextAlignment.Center,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Center
			};
			name.SetBinding(Label.TextProperty, "FullName");
			name.SetBinding(OpacityProperty, "Opacity");

			var badge = new DXNumberBadge
			{
                TextColor = DXStyle.Light4,
				FontSize = badgeFt,
                Size = badgeHt, 
                AdjustX = 0,
                AdjustY = isIOS ? 0 : -1,
                Horizontal = LayoutOptions.Center,
				Vertical = LayoutOptions.Center
            };
            badge.Init();

            badge.SetBinding(DXNumberBadge.TextProperty, "Number");
            badge.SetBinding(DXNumberBadge.ColorProperty, "Color");
			badge.SetBinding(OpacityProperty, "Opacity");

			// The image column starts after any optional ones: with both a handle and a checkbox,
			// image, name and badge take columns 2, 3 and 4.
			var col = grid.ColumnCount;

            grid.AddFixedColumn(RowHt);
            grid.AddStarColumn();
			// The badge column is 28 plus 12 padding, 40 in all.
			grid.AddFixedColumn(badgeHt + pad);

			grid.Add(icon, col++, 0);
			grid.Add(name, col++, 0);
            grid.Add(badge, col++, 0);

            Content = grid;
        }

        private void OnSelectionChanged()
		{
            // Toggling reaches PlayerList.OnItemChanged, which raises its ItemChanged.
            callback?.Invoke();
        }
    }
}
