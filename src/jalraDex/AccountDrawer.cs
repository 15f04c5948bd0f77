/*
 * Drawer that places the account content in a star row, which takes the remaining height, above a
 * footer in a fixed 90-high row.
 */
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;

namespace jalraDex
{
	public class AccountDrawer : ToolBarDrawer
	{
		private readonly AccountContent content;

		public AccountDrawer()
		{
			// presentation
			BackgroundColor = DXStyle.Light2;
			Padding = 0;

			// content
			content = new AccountContent();
			AddStarRow();
			Add(content, 0, 0);

			// footer
			AccountFooter footer = new AccountFooter();
			AddFixedRow(90);
			Add(footer, 0, 1);
		}
	}
}
