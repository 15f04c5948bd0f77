using System;
using Xamarin.Forms;
using TorvoVik.Utils;
using TorvoVik.UI.Control.Button;

namespace TorvoVik.UI.Control.Picker {
	/// <summary>
	/// Button that shows the chosen duration or the Title placeholder and opens a duration popup
	/// when tapped.
	/// </summary>
	public class DXDurationPicker : DXTextButton {
		//============================================================================
		// member data

		public static readonly Color NormalColor = DXStyle.Dark1;
		public static readonly Color PlaceholderColor = DXStyle.Dark4;

		private readonly DXDurationPickerPopup popup;

		/// <summary>
		/// Null means no duration chosen; the button then shows Title.
		/// </summary>
		private TimeSpan? duration;

		//============================================================================
		// construction and initialization

		public DXDurationPicker() {
			this.Font = DXLabel.FontType.Roboto;
			this.Size = 17;
			this.IsSticky = true;
			this.ButtonTapped = OnTapped;

			popup = new DXDurationPickerPopup {
				Selected = OnDurationSelected,
				Cancelled = OnCancelled
			};
		}

		//============================================================================
		// methods

		public Action Focused { get; set; }                         // invoked when user taps on the picker
		public Action Selected { get; set; }                        // invoked when user selects a value

		public string Title { get; set; }                           // the text on the button 'Set Duration' when no selection is made

		public TimeSpan? Duration {
			get => duration;
			set { duration = value; UpdateText(); }
		}

		/// <summary>
		/// Focused shows empty normal-coloured text instead of the placeholder when nothing is
		/// chosen.
		/// </summary>
		public void SetPlaceholder(bool focused) {
			this.UpdateText(focused);
		}

		// Button text is either the place holder 'Title', or selected duration

		private void UpdateText(bool focused = false) {
			bool selected = this.Duration.HasValue;

			// Focused with no value gives null text, so the placeholder vanishes while the popup
			// is open.
			if (focused || selected) { 
				this.Text = selected ? this.Duration.Value.FromDurationShort(false) : null;
				this.TextColor = NormalColor;

			} else { 
				this.Text = Title;
				this.TextColor = PlaceholderColor;
			}
		}

		//============================================================================
		// events

		private void OnTapped(object data) { 
			Focused?.Invoke();
			// Popup opens at the current duration, or at zero when none is set.
			popup.Duration = this.Duration.HasValue ? this.Duration.Value : TimeSpan.Zero; 
			popup.Show(this);
		}

		private void OnDurationSelected(TimeSpan duration) {
			this.Duration = duration;
			// Repeats the update done by the Duration setter; focused has no effect once a value
			// exists.
			this.UpdateText(true);

			Selected?.Invoke();
		}

		/// <summary>
		/// Closing without OK calls the button's Reset.
		/// </summary>
		private void OnCancelled() { this.Reset(); }
	}
}
