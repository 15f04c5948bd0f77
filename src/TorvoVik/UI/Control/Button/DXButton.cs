/*
 * Draws a rounded, shadowed button through one DXShape child and turns touches into a delayed
 * callback. Depending on TapMode, a touch-down or a full tap reaches HandleTap, which paints the
 * pressed look. After TapDelay it restores the normal look unless IsSticky, then calls
 * CustomTapped with the button for the Custom type or ButtonTapped for the others. The isDisabled,
 * isTapping and isSticking flags are shared by the tap path, Disable and Reset to pick colours and
 * shadow.
 */
using System;

using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;

using Font = TorvoVik.Utils.DXGraphics.Font;

namespace TorvoVik.UI.Control.Button {
	public class DXButton : DXAbsoluteLayout {

		public Action ButtonTapped;
		public Action<DXButton> CustomTapped;

		/// <summary>
		/// One-shot pause between the pressed look and the callback, 150 ms on iOS and 100 ms
		/// elsewhere; the icon and text buttons reuse it.
		/// </summary>
		public static readonly TimeSpan TapDelay = TimeSpan.FromMilliseconds(DXDevice.IsIOS ? 150 : 100);

		public const double DefaultWd = 64;
		public const double DefaultHt = 36;
		public const double ShadowPad = 5;

		/// <summary>
		/// Indexed by (int)ButtonType, so its order must match the enum's first four members;
		/// Custom has no entry and takes CustomColor instead.
		/// </summary>
		private static readonly Color[] ColorNormal = {
			DXStyle.Neutral,
			DXStyle.Positive,
			DXStyle.Negative,
			DXStyle.Action
		};
		private static readonly Color ColorTapped = DXStyle.Light1;
		private static readonly Color ColorDisabled = DXStyle.Light1;

		private static readonly Color TextNormal = DXStyle.Light4;
		private static readonly Color TextTapped = DXStyle.Light2;
		private static readonly Color TextDisabled = DXStyle.Light2;

		public enum ButtonType {
			Neutral,
			Positive,
			Negative,
			Action,
			Custom
		}

		public enum ButtonTapMode {
			OnDown,
			FullTap
		}

		public string Resource { set => Text = DXString.GetUpper(value); }
		public string Text { set => shape.Text = value; }
		public Color TextColor { set => shape.TextColor = value; }
		public double TextSize { get => shape.TextSize; set => shape.TextSize = value; }
		public Font TextFont { set => shape.TextFont = value; }

		public Color DisabledTextColor { get; set; }
		public double DisabledOpacity { get; set; }
		public Color Color { set => shape.Color = value; }
		public bool HasShadow { set => shape.HasShadow = value; }
		public Color CustomColor { get; set; }
		public ButtonType Type {
			get => buttonType;
			set => SetType(value);
		}

		public bool ShowTap { get; set; }
		public ButtonTapMode TapMode { get; set; }

		public bool IsDisabled { set => Disable(value); }
		public bool IsCustomType => Type == ButtonType.Custom;
		public bool IsSticky { get; set; }

		public double ButtonWd { set { buttonWd = value; UpdateSize(); } }
		public double ButtonHt { set { buttonHt = value; UpdateSize(); } }

		public object Data { get; set; }

		protected readonly DXShape shape;

		private ButtonType buttonType;
		private double buttonWd, buttonHt;
		private bool isDisabled, isTapping, isSticking;

		public DXButton() {
			Padding = 0;

			ButtonWd = DefaultWd;
			ButtonHt = DefaultHt;
			Horizontal = LayoutOptions.Center;
			Vertical = LayoutOptions.Center;

			shape = new DXShape {
				Shape = DXShape.ShapeType.Rectangle,
				CornerRadius = 4,
				HasShadow = true,
				TextColor = DXStyle.Light4,
				TextFont = Font.RobotoBold,
				TextSize = 15
			};
			SetFullBounds(shape);
			Add(shape);

			Down += OnDown;
			Tapped += OnTapped;

			HasShadow = true;
			ShowTap = true;
			DisabledTextColor = TextDisabled;
			DisabledOpacity = .3;
			TapMode = ButtonTapMode.FullTap;
		}

		private void SetType(ButtonType type) {
			buttonType = type;
			// Reads CustomColor at this moment, so CustomColor has to be set before Type = Custom.
			Color = IsCustomType ? CustomColor : ColorNormal[(int)type];
			TextColor = TextNormal;
		}
		private void UpdateSize() {
			// Only half the shadow pad is added when disabled: the default 64 by 36 requests 69 by
			// 41, or 66.5 by 38.5 when disabled.
			double pad = isDisabled ? ShadowPad / 2 : ShadowPad;
			WidthRequest = buttonWd + pad;
			HeightRequest = buttonHt + pad;
		}

		private void Disable(bool disabled) {
			// Setting the same value again returns early without repainting.
			if (isDisabled == disabled) return;
			isDisabled = disabled;

			// Custom buttons fade the whole view by DisabledOpacity; the others keep full opacity
			// and switch to the disabled fill and text colours.
			if (IsCustomType) {
				Opacity = disabled ? DisabledOpacity : 1;
				TextColor = disabled ? DisabledTextColor : TextNormal;

			} else {
				Color = disabled ? ColorDisabled : ColorNormal[(int)Type];
				TextColor = disabled ? TextDisabled : TextNormal;
			}

			// A sticky button still showing its tap keeps its shadow off.
			HasShadow = !disabled && !isSticking;
			UpdateSize();
			Redraw();
		}
		private void Invoke() {
			if (IsCustomType) {
				CustomTapped?.Invoke(this);
			} else {
				ButtonTapped?.Invoke();
			}
		}

		public void Redraw() {
			shape.Redraw();
		}
		public void DrawTap() {
			isSticking = true;
			Color = ColorTapped;
			TextColor = TextTapped;
			HasShadow  = false;
			Redraw();
		}
		public void Reset(bool force=false) {
			// A disabled button's colours are left alone unless force is passed.
			if (isDisabled && !force) {
				return;
			}
			Color = IsCustomType ? CustomColor : ColorNormal[(int)Type];
			TextColor = TextNormal;
			HasShadow = !isDisabled;
			Redraw();
			isSticking = false;
		}

		private void HandleTap() {
			// isTapping blocks further taps until the timer below has run, so one delay yields one
			// callback.
			if (isDisabled || isTapping) return;

			isTapping = true;
			if (ShowTap) {
				DrawTap();
			}
			// Returning false makes the timer fire once; with IsSticky the pressed look stays
			// until Reset is called.
			Device.StartTimer(TapDelay, () => {
				if (!IsSticky) {
					Reset();
				}
				Invoke();
				isTapping = false;
				return false;
			});
		}

		private void OnTapped(object sender, MR.Gestures.TapEventArgs args) {
			if (TapMode == ButtonTapMode.FullTap) {
				HandleTap();
			}
		}

		private void OnDown(object sender, MR.Gestures.DownUpEventArgs args) {
			if (TapMode == ButtonTapMode.OnDown) {
				HandleTap();
			}
		}
	}
}
