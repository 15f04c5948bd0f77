/*
 * A non-modal popup that uses a Syncfusion time picker with hours, minutes and seconds as a
 * duration chooser, with an OK button below it. Show anchors the popup to a view, and Duration
 * reads and writes the picker's time directly. OK hides the popup and then reports the current
 * picker time to Selected, while the popup's own close callback raises Cancelled.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Container;
using SF_TimePicker = Syncfusion.XForms.Pickers;

namespace TorvoVik.UI.Control.Picker {
	internal class DXDurationPickerPopup {

		//============================================================================
		// member data

		private readonly DXStackLayout layout;
		private readonly DXButton okBtn;
		private readonly DXPopup popup;
		private readonly SF_TimePicker.SfTimePicker picker;

		//============================================================================
		// construction

		public DXDurationPickerPopup() {
			this.layout = new DXStackLayout {
				BackgroundColor = DXStyle.Light2,
				Padding = new Thickness(0, 0, 0, 5),
				Spacing = 10
			};

			this.picker = new SF_TimePicker.SfTimePicker {
				PickerMode = SF_TimePicker.PickerMode.Default,
				PickerWidth = 300,
				PickerHeight = 300,
				Format = SF_TimePicker.TimeFormat.HH_mm_ss,
				EnableLooping = true,
				ShowHeader = false,
				ShowFooter = false,
				ShowColumnHeader = true,
				ColumnHeaderBackgroundColor = DXStyle.Light1,
				ColumnHeaderTextColor = DXStyle.Dark1,
				ColumnHeaderFontSize = 17,
				ColumnHeaderFontFamily = "Roboto"
			};

			this.okBtn = new DXButton {
				Resource = "alert.ok", 
				Type = DXButton.ButtonType.Action,
				ButtonTapped = OnOkTapped
			};

			layout.Add(picker);
			layout.Add(okBtn);

			// The popup's width of 300 matches the picker's PickerWidth.
			popup = new DXPopup(layout) { IsModal = false, ViewWidth = 300, ViewHeight = 350, PopupClosed = OnPopupClosed };
		}

		//============================================================================
		// methods

		public Action<TimeSpan> Selected { get; set; }
		public Action Cancelled { get; set; }

		/// <summary>
		/// No copy is kept, so the value is whatever the wheels show. Set it before Show to choose
		/// the starting position; TimeSpan.Zero, for example, starts all three wheels at zero.
		/// </summary>
		public TimeSpan Duration {
			get => picker.Time;
			set => picker.Time = value;
		}

		// show as dropdown and direction as specified on attach view
		public void Show(View view) { popup.ShowFromView(view); }

		//============================================================================
		// event processing

		private void OnOkTapped() {
			this.popup.Hide();
			this.Selected?.Invoke(this.Duration);
		}

		private void OnPopupClosed() { this.Cancelled?.Invoke(); }
	}
}
