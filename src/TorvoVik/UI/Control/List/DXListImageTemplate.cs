/*
 * A list row template that puts an icon tile to the left of the base class's bound text label in a
 * horizontal stack. The base constructor has already made the label the row's content and bound it
 * to the item. This constructor restyles the label, adds it to the stack beside the image, and
 * makes the stack the new content.
 */
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control.Image;
using FormsLayout = Xamarin.Forms.CompressedLayout;

namespace TorvoVik.UI.Control.List {
	public class DXListImageTemplate : DXListTemplate {

		//============================================================================
		// member data

		private readonly DXStackLayout layout;
		private readonly DXImageArea image;

		public DXListImageTemplate(string icon, bool selected = false) : base(selected) {

			this.BackgroundColor = selected ? SelectedColor : DXStyle.Light4;
			this.Padding = 0;

			layout = new DXStackLayout {
				BackgroundColor = selected ? SelectedColor : DXStyle.Light4,
				Orientation = Xamarin.Forms.StackOrientation.Horizontal,
				Padding = 0,
				Spacing = 5
			};
			FormsLayout.SetIsHeadless(layout, true);

			image = new DXImageArea {
				Padding = 0,
				Color = DXStyle.Action,
				IconColor = DXStyle.Light4,
				IconAdjust = new Xamarin.Forms.Size(2, 2)
			};
			image.SetIcon(icon);
			image.SetSize(40, 40, 0.8);

			label.FontResource = DXLabel.FontType.Roboto;
			label.FontSize = 17;

			layout.Add(image);
			layout.Add(label);

			this.Content = layout;
		}
	}
}
