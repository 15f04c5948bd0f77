/*
 * A date picker styled to match the other controls, showing the full month name, the day without a
 * leading zero and the four-digit year.
 */
using Forms = Xamarin.Forms;

namespace TorvoVik.UI.Control.Picker {
	public class DXDatePicker : Forms.DatePicker {

		//============================================================================
		// construction

		public DXDatePicker() {
			this.Format = "MMMM d, yyyy";
			this.TextColor = DXStyle.Dark1;
			this.FontFamily = "Roboto";
			this.FontAttributes = Forms.FontAttributes.None;
			this.FontSize = 17;
			this.HeightRequest = 36;
		}
	}
}
