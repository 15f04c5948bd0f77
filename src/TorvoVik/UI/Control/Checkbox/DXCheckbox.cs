using System;
using Xamarin.Forms;
using Syncfusion.XForms.Buttons;
using TorvoVik.Utils;

namespace TorvoVik.UI.Control.Checkbox {
	/// <summary>
	/// Checkbox with app colours that raises ValueChanged for user changes unless suppressed.
	/// </summary>
	public class DXCheckbox : SfCheckBox { 
		//============================================================================
		// member data

		public static readonly double ViewHt = DXDevice.IsIOS ? 30 : 36;

		public static readonly Color DefaultTextColor = DXStyle.Dark1;
		public static readonly Color DefaultSelectedColor = DXStyle.Positive;
		public static readonly Color IndeterminateColor = DXStyle.Warn;

		//============================================================================
		// construction

		public Action ValueChanged { get; set; }			// fires when the checkbox is clicked by the user

		// check box is clicked by the user or 'IsChecked' is set 
		public bool SuppressEvent { get; set; }				
		
		public DXCheckbox() {
			bool isIos = DXDevice.IsIOS;

			// layout
			this.CornerRadius = 4;
			// iOS gets vertical padding 10, other platforms none.
			this.Padding = new Thickness(10, isIos ? 10 : 0);

			// colors
			this.CheckedColor = DefaultSelectedColor;
			this.UncheckedColor = DXStyle.Dark3;
			this.TextColor = DefaultTextColor;

			// font
			this.FontFamily = DXLabel.GetFontFamily(DXLabel.FontType.Roboto);
			this.FontAttributes = FontAttributes.None;
			this.FontSize = 17;

			// alignment
			this.LineBreakMode = Syncfusion.XForms.Buttons.LineBreakMode.TailTruncation;
			this.HorizontalOptions = LayoutOptions.Start;
			this.VerticalOptions = LayoutOptions.Center;

			this.StateChanged += OnStateChanged;

			// Keeps the checked colour so it can be restored after the indeterminate colour is
			// shown.
			this.SelectedColor = this.CheckedColor;
		}

		//============================================================================
		// methods

		// when check is made indeterminate the checked color is changed to 'unknown color' but the 'true' color is kept here
		public Color SelectedColor { get; set; }
		
		public LayoutOptions Horizontal { set { this.HorizontalOptions = value; } }

		public LayoutOptions Vertical { set { this.VerticalOptions = value; } }

		public void SetColor(Color color, bool all = true) {
			this.CheckedColor = color;
			this.SelectedColor = color;
			// With all false the unchecked colour stays and the text reverts to the default
			// colour.
			this.UncheckedColor = all? color : this.UncheckedColor;
			this.TextColor = (all)? color : DefaultTextColor;
		}

		public bool IsBold {
			set {
				this.FontAttributes = value? FontAttributes.Bold : FontAttributes.None;
			}
		}

		public bool IsTriState {
			set {
				this.IsThreeState = value;
			}
		}

		public string Key { get; set; }

		public object Data { get; set; }

		// checkbox is clicked by the user or 'IsChecked' is set -- set value quietly, does not trigger OnStateChanged()
		public void SetChecked(bool value) {
			// The flag is also cleared by OnStateChanged; assigning the same value raises no
			// event, so it is cleared here too.
			this.SuppressEvent = true;
			this.IsChecked = value;
			this.SuppressEvent = false;
		}

		//============================================================================
		// events

		// trigger from user selecting checkbox or 'IsChecked = true;' 
		private void OnStateChanged(Object sender, StateChangedEventArgs args) {
			// Unchecked also takes the indeterminate colour, since only a true state picks
			// SelectedColor.
			base.CheckedColor = (args.IsChecked == true)? SelectedColor : DXCheckbox.IndeterminateColor;
			if (!this.SuppressEvent) this.ValueChanged?.Invoke();
			// Clearing here makes any suppression last for one state change at most.
			this.SuppressEvent = false;
		}
	}
}
