/*
 * Shows a one-line header: the scope's singular name in bold, followed by the title, side by side
 * in a horizontal stack. UpdateLayout picks the padding for the device.
 */
using Xamarin.Forms;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class AnalyzeHeader : DXContent
	{
		#region --- Variables ---

		readonly Thickness BasePadding;

		#endregion

		#region --- Ctor ---

		public AnalyzeHeader(string scope, string title)
		{
			BackgroundColor = DXStyle.Light2;
			// 15 units left and right, 5 units top and bottom.
			BasePadding = new Thickness(15, 5);

			DXStackLayout stack = new DXStackLayout()
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 15,
				Horizontal = Vertical = LayoutOptions.FillAndExpand,
			};

			DXLabel kindLbl = new DXLabel()
			{
				Text = DXString.Get(scope + ".singular"),
				TextColor = DXStyle.Dark1,
				FontResource = DXLabel.FontType.RobotoBold,
				FontSize = 22,
				VAlign = TextAlignment.Center,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center,
            };
			stack.Add(kindLbl);

			DXLabel titleLbl = new DXLabel()
			{
				Text = title,
				TextColor = DXStyle.Dark1,
				FontResource = DXLabel.FontType.Roboto,
				FontSize = 22,
				VAlign = TextAlignment.Center,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center,
            };
			stack.Add(titleLbl);

			Content = stack;
		}

		#endregion

		#region --- Base Layouts ---

		public override void UpdateLayout(LayoutType type)
		{
			// Tablets keep the base padding; other devices add the left and right safe-area insets
			// to it, so both labels stay inside the safe area.
			Padding = DXDevice.IsTablet ? BasePadding : DXUtils.AddPadding(BasePadding, DXDevice.SafeAreaLR());
		}

		#endregion
	}
}
