/*
 * Lays out one GridCard per metric in data.Metrics, stacked in a single column of auto-height rows
 * inside a scroll view with 15-unit gaps. Cards keeps the cards in row order so an export can walk
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class AnalyzeGrids : DXContent
	{
		#region --- Properties ---

		public List<GridCard> Cards { get; private set; }

		#endregion

		#region --- Ctor ---

		public AnalyzeGrids(AnalyzeData data)
		{			
			Cards = new List<GridCard>();

			BackgroundColor = DXStyle.Dark1;
			Padding = 0;

			DXScroll scroll = new DXScroll
			{
				BackgroundColor = DXStyle.Dark1,
				Padding = new Thickness(0, 0, 0, 15),
				Horizontal = LayoutOptions.FillAndExpand,
				Vertical = LayoutOptions.FillAndExpand,
			};

			DXGridLayout grid = new DXGridLayout()
			{
				BackgroundColor = DXStyle.Dark1,
				Padding = 0,
				RowSpacing = 15,
				ColumnSpacing = 15,
				Horizontal = LayoutOptions.FillAndExpand,
				Vertical = LayoutOptions.Start,
			};

			// HashSet enumeration order decides the row order of the cards.
			List<Metric> metrics = data.Metrics.ToList();
			for (int i = 0; i < metrics.Count; i++)
			{
				// GridCard reads data.Metric in its constructor, so this must be set before each
				// card is built; after the loop it still holds the last metric.
				data.Metric = metrics[i];

				GridCard card = new GridCard(data);
				Cards.Add(card);

				grid.AddAutoRow();
				grid.Add(card, 0, i);
			}

			scroll.Content = grid;
			Content = scroll;
		}

		#endregion

		#region --- Layouts ---

		protected override void MobilePortrait()
		{
			Padding = DXDevice.SafeAreaBottom();
		}

		protected override void MobileLandscape()
		{
			Padding = DXDevice.SafeAreaBottom();
		}

		#endregion
	}
}
