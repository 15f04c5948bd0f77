/*
 * Vertically scrolling panel with 20 padding whose content is a help tree, initialized before it
 * is assigned.
 */
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;

namespace jalraDex
{
	public class HelpContent : DXScroll
	{
		public HelpContent()
		{
			// presentation
			BackgroundColor = DXStyle.Light4;
			Orientation = ScrollOrientation.Vertical;
			Padding = 20;

			// tree
			HelpTree tree = new HelpTree();
			tree.Init();
			Content = tree;
		}
	}
}
