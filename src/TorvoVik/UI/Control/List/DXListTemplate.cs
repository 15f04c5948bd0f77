/*
 * Base row template for list views. Its padding and background, and its label's text, colour, font
 * family and size, are bound by name to the row item's Padding, Color, Value, TextColor, Font and
 * FontSize. The selected flag only picks the label's starting colours.
 */
using Xamarin.Forms;
using TorvoVik.UI.Container;

namespace TorvoVik.UI.Control.List {
	public class DXListTemplate : DXContent {

		//============================================================================
		// member data

		protected static readonly Color SelectedColor = DXStyle.Light1;

		protected readonly DXLabel label;

		//============================================================================
		// construction

		public DXListTemplate(bool selected = false) {
			// These bindings resolve against each row's binding context, so the item must expose
			// properties with exactly these names.
			this.SetBinding(Xamarin.Forms.Layout.PaddingProperty, "Padding");
			this.SetBinding(Xamarin.Forms.Layout.BackgroundColorProperty, "Color");

			label = new DXLabel {
				Padding = new Thickness(5, 0),
				BackgroundColor = selected ? SelectedColor : DXStyle.Light4,
				TextColor = selected ? DXStyle.Light4 : DXStyle.Dark1,
				VAlign = Xamarin.Forms.TextAlignment.Center,
				Horizontal = LayoutOptions.FillAndExpand,
				Vertical = LayoutOptions.FillAndExpand
			};
			label.SetBinding(Xamarin.Forms.Label.TextProperty, "Value");
			label.SetBinding(Xamarin.Forms.Label.TextColorProperty, "TextColor");
			label.SetBinding(Xamarin.Forms.Label.FontFamilyProperty, "Font");
			label.SetBinding(Xamarin.Forms.Label.FontSizeProperty, "FontSize");

			this.Content = label;
		}
	}
}
