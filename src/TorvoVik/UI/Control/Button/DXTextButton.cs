/*
 * A transparent content view holding one tail-truncated label acts as a text link. A tap paints
 * the text TapColor; after TapDelay the remembered textColor comes back unless IsSticky, and
 * ButtonTapped then receives the view's Data.
 */
using System;

using TorvoVik.UI.Container;

using Xamarin.Forms;

namespace TorvoVik.UI.Control.Button {
	public class DXTextButton : DXContent {
		public Action<object> ButtonTapped;

		private static readonly Color TapColor = DXStyle.Light1;

		public string Text { get => label.Text; set => label.Text = value; }
		public string Resource { set => Text = Utils.DXString.Get(value); }
		public Color TextColor { set { textColor = value; label.TextColor = value; } }
		public DXLabel.FontType Font { get => label.FontResource; set => label.FontResource = value; }
		public double Size { get => label.FontSize; set => label.FontSize = value; }

		public bool IsSticky { get; set; }

		private readonly DXLabel label;
		/// <summary>
		/// The colour that Reset restores, set only through TextColor.
		/// </summary>
		private Color textColor;

		public DXTextButton() {
			BackgroundColor = DXStyle.Transparent;
			Padding = 0;

			Tapped += OnTapped;

			label = new DXLabel {
				Padding = 0,
				LineBreakMode = LineBreakMode.TailTruncation,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Center
			};
			Content = label;
		}

		public void Reset() {
			label.TextColor = textColor;
		}

		private void OnTapped(object sender, MR.Gestures.TapEventArgs args) {
			// Each tap starts its own one-shot timer, so two quick taps give two ButtonTapped
			// calls.
			label.TextColor = TapColor;
			Device.StartTimer(DXButton.TapDelay, () => {
				if (!IsSticky) {
					Reset();
				}
				ButtonTapped?.Invoke(Data);
				return false;
			});
		}
	}
}
