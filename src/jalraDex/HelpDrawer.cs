/*
 * Drawer that places the help content in a star row above a HelpFooter in a fixed 126-high row.
 */
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;

namespace jalraDex
{
	public class HelpDrawer : ToolBarDrawer
	{
		public HelpDrawer()
		{
			// presentation
			BackgroundColor = DXStyle.Light2;
			Padding = 0;

			// content
			HelpContent content = new HelpContent();
			AddStarRow();
			Add(content, 0, 0);

			// footer
			HelpFooter footer = new HelpFooter();
			AddFixedRow(126);
			Add(footer, 0, 1);
		}
	}
}
