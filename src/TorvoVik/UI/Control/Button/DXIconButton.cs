/*
 * Wraps one DXIcon as a button with tap, long-press and touch-down callbacks. A tap paints
 * TapColor without shadow on a shaped icon or dims an unshaped one. After TapDelay it calls Reset
 * unless IsSticky, then raises ButtonTapped. A long press paints the same look and raises
 * ButtonPressed at once. The color and hasShadow fields keep the look that Reset and SetDisabled
 * restore.
 */
using System;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Container;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.Button {
	public class DXIconButton : DXAbsoluteLayout {
		public Action ButtonDown, ButtonTapped, ButtonPressed;

		private readonly DXIcon icon;
		private static readonly Color TapColor = DXStyle.Dark4;

		private bool isTapping;
		private bool hasShadow;
		/// <summary>
		/// Copies kept by the Color and HasShadow setters, and by Press, so that Reset can restore
		/// them after the tap colour.
		/// </summary>
		private Color color;

		public bool ShowTap { get; set; }
		public bool IsSticky { get; set; }
		public bool IsDisabled {
			get => !IsEnabled;
			set => SetDisabled(value);
		}
		public double DisabledOpacity { get; set; }
		public double EnabledOpacity { get; set; }
		public string Resource {
			set {
				icon.Resource = value;
				icon.Redraw();
			}
		}
		public bool HasResource => icon.Resource != null;
		public double Size { set {
			WidthRequest = value;
			HeightRequest = value;
			icon.Size = value;
		}}
		public DXIcon.ShapeType Shape { set => icon.Shape = value; }
		public float CornerRadius { set => icon.CornerRadius = value; }
		public bool HasShadow {
			set {
				icon.HasShadow = value;
				hasShadow = value;
			}
		}
		public Color Color {
			set {
				icon.Color = value;
				color = value;
			}
		}
		public Color IconColor { set => icon.IconColor = value; }
		public float IconScale { set => icon.IconScale = value; }
		/// <summary>
		/// Applies a top margin on Android only; on other platforms the value is ignored.
		/// </summary>
		public double AdjustY { set { if (DXDevice.IsAndroid) Margin = new Thickness(0, value, 0, 0); } }
		public double IconAdjustX { set => icon.IconAdjustX = value; }
		public double IconAdjustY { set => icon.IconAdjustY = value; }

		public DXIconButton() {
			Padding = 0;
			icon = new DXIcon();
			SetFullBounds(icon);
			Add(icon);
			Down += OnDown;
			Tapped += OnTapped;
			LongPressing += OnLongPressed;

			IconColor = DXStyle.Light4;
			IconScale = 1f;
			ShowTap = true;
			IsSticky = false;
			IsDisabled = false;
			DisabledOpacity = .4;
			EnabledOpacity = 1;
			IconAdjustX = DXDevice.IsTablet ? 0 : -.5;
			IconAdjustY = 0;
			// The first IsDisabled = false ran while EnabledOpacity was still 0; this second call
			// sets the opacity from its final value of 1.
			IsDisabled = false;
		}
		public void SetDisabled(bool disabled) {
			IsEnabled = !disabled;
			Opacity = disabled ? DisabledOpacity : EnabledOpacity;
			// On enable, the shadow returns only if it was turned on through HasShadow.
			icon.HasShadow = !disabled && hasShadow;
			icon.Redraw();
		}
		public void Reset() {
			if (icon.HasShape) {
				icon.Color = color;
				icon.HasShadow = hasShadow;
				icon.Redraw();
			} else {
				icon.Opacity = EnabledOpacity;
			}
		}
		public void Tap() {
			if (IsDisabled) return;
			// With ShowTap off, or while an earlier tap's delay is still pending, ButtonTapped is
			// raised at once with no visual feedback.
			if (ShowTap && !isTapping) {
				isTapping = true;
				if (icon.HasShape) {
					icon.Color = TapColor;
					icon.HasShadow = false;
					icon.Redraw();
				} else {
					icon.Opacity = DisabledOpacity;
				}
				Device.StartTimer(DXButton.TapDelay, () => {
					if (!IsSticky) {
						Reset();
					}
					ButtonTapped?.Invoke();
					isTapping = false;
					return false;
				});
			} else {
				ButtonTapped?.Invoke();
			}
		}

		public void Press() {
			// A long press does nothing unless a ButtonPressed handler is attached; unlike Tap, it
			// has no delay and no automatic Reset.
			if (ButtonPressed == null || IsDisabled) return;
			if (icon.HasShape) {
				// This overwrites the remembered colour and shadow, so Reset after a press brings
				// back the state from just before the press; a sticky tap's colour is not taken.
				if (icon.Color != TapColor) {
					color = icon.Color;
					hasShadow = icon.HasShadow;
				}
				icon.Color = TapColor;
				icon.HasShadow = false;
				icon.Redraw();
			} else {
				icon.Opacity = DisabledOpacity;
			}
			ButtonPressed?.Invoke();
		}

		private void OnDown(object sender, MR.Gestures.DownUpEventArgs args) {
			ButtonDown?.Invoke();
		}
		private void OnTapped(object sender, MR.Gestures.TapEventArgs args) {
			Tap();
		}
		private void OnLongPressed(object sender, MR.Gestures.LongPressEventArgs args) {
			Press();
		}
	}
}
