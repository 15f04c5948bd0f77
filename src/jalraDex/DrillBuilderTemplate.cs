/*
 * Builds one 60-high row for a drill builder list: an optional drag handle, a metric icon and
 * three stacked labels, all filled by bindings to the row's item (IconKey, IconColor,
 * CategoryUpper, Name, PluginLabel). With reorder on, the handle takes column 0 and everything
 * else moves one column right. Selected rows take the Action background and switch text and handle
 * to the light color.
 */
using Syncfusion.XForms.Buttons;
using Syncfusion.ListView.XForms;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control.Checkbox;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Control.List;
using TorvoVik.UI.Layout;

namespace jalraDex 
{
    public class DrillBuilderTemplate : DXContent
    {
        public const double RowHt = 60;

        private static readonly Color SelectedColor = DXStyle.Light4;

        public DrillBuilderTemplate(bool reorder, bool selected = false) 
        {
			var isIOS = DXDevice.IsIOS;

			// SelectedColor is the background of an unselected row and the foreground of a
			// selected one, so the two swap when a row is selected.
			BackgroundColor = selected ? DXStyle.Action : DrillBuilderTemplate.SelectedColor;
			Padding = new Thickness(10, 5);

            var grid = new DXGridLayout 
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 10
            };

			if (!isIOS)
			{
				// Only off iOS is a tap on the row sent to the item's AndroidTapCommand.
				grid.SetBinding(MR.Gestures.ContentView.TappedCommandProperty, "AndroidTapCommand");
			}

			var iconHt = 24.0;

            if (reorder)
            {
                var reorderIcon = new DXIcon
				{
					IsVisible = true,
					Size = iconHt,
                    IconColor = selected ? SelectedColor : DXStyle.Light1,
					Resource = "drag",
                    Horizontal = LayoutOptions.Center,
					Vertical = LayoutOptions.Center
				};

				grid.AddFixedColumn(iconHt);
				// The handle spans all three rows, so it is centered against the whole row height.
				grid.Add(reorderIcon, 0, 0, 1, 3);
			}

            // With a 60-high row and 5 padding at top and bottom, the icon is 50 square.
            var iconWd = RowHt - Padding.VerticalThickness;

			var metricIcon = new DXImageArea 
            {
				IconColor = DXStyle.Light4,
                IconAdjust = new Size(2, 5)
			};
			metricIcon.SetSize(iconWd, iconWd, 0.8f);
			metricIcon.SetBinding(DXImageArea.IconProperty, "IconKey");
			metricIcon.SetBinding(DXImageArea.ColorProperty, "IconColor");

			var categoryLabel = new DXLabel
			{
				TextColor = selected ? SelectedColor : DXStyle.Dark4,
				FontResource = DXLabel.FontType.Roboto,
				FontSize = 10,
				LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Start
			};
			categoryLabel.SetBinding(Label.TextProperty, "CategoryUpper");

			var nameLabel = new DXLabel
			{
				TextColor = selected ? SelectedColor : DXStyle.Dark1,
				FontResource = DXLabel.FontType.RobotoBold,
				FontSize = 17,
				LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Center
			};
			nameLabel.SetBinding(Label.TextProperty, "Name");

			var pluginLabel = new DXLabel
			{
				TextColor = selected ? SelectedColor : DXStyle.Dark4,
				FontResource = DXLabel.FontType.Roboto,
				FontSize = 10,
				LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Start
			};
			pluginLabel.SetBinding(Label.TextProperty, "PluginLabel");

            // Star weights 25/50/25 give the category the top quarter, the name the middle half
            // and the plugin label the bottom quarter.
            grid.AddStarRow(25);
			grid.AddStarRow(50);
			grid.AddStarRow(25);

			grid.AddFixedColumn(iconWd);
            grid.AddStarColumn();

            // Without a handle the icon is in column 0 and the labels in column 1; with one, in 1
            // and 2.
            var left = reorder ? 1 : 0;
			var right = left + 1;

			grid.Add(metricIcon, left, 0, 1, 3);
			grid.Add(categoryLabel, right, 0);
			grid.Add(nameLabel, right, 1);
			grid.Add(pluginLabel, right, 2);

            Content = grid;
        }
    }
}
