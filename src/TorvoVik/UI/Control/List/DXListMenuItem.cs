/*
 * List item data whose property names match the binding paths that DXListTemplate uses, with Alpha
 * kept as the first character of Value.
 */
using Xamarin.Forms;
using TorvoVik.Data;

namespace TorvoVik.UI.Control.List {
	public class DXListMenuItem : DXListItem {
		public override string Value { get => base.Value; set => SetValue(value); }
		public string Alpha { get; set; }
		public Thickness Padding { get; set; }
		public Color Color { get; set; }
		public Color TextColor { get; set; }
		public string Font { get; set; }
		public double FontSize { get; set; }

		private void SetValue(string value) {
			base.Value = value;
			// Value needs at least one character, since an empty or null value throws here;
			// "Settings", for example, gives Alpha "S".
			this.Alpha = value.Substring(0, 1);
		}
	}
}
