/*
 * A time picker styled like DXDatePicker, showing a 12-hour time with no leading zero on the hour,
 * two-digit minutes and the AM/PM designator.
 */
using Forms = Xamarin.Forms;

namespace TorvoVik.UI.Control.Picker {
	public class DXTimePicker : Forms.TimePicker {

		//============================================================================
		// construction

		public DXTimePicker() {
			this.Format = "h:mm tt";
			this.TextColor = DXStyle.Dark1;
			this.FontFamily = "Roboto";
			this.FontAttributes = Forms.FontAttributes.None;
			this.FontSize = 17;
			this.HeightRequest = 36;
		}
	}
}
