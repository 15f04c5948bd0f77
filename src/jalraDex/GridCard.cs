using Xamarin.Forms;
using TorvoVik.UI.Card;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using TorvoVik.UI;

namespace jalraDex
{
	/// <summary>
	/// Card holding a metric's title header and its plugin grid.
	/// </summary>
	public class GridCard : DXCard
	{
		#region --- Variables ---

		readonly GridHeader header;

		#endregion

		#region --- Properties ---

		public string Title { get { return header.Title; } }

		public PluginGrid Grid { get; private set; }

		#endregion

		#region --- Ctor ---

		public GridCard(AnalyzeData data)
		{
			BackgroundColor = DXStyle.Light4;
			Margin = new Thickness(15, 0);
			Padding = new Thickness(30, 15, 30, 30);

			layout.RowSpacing = 15;

			Metric metric = data.Metric;

			// Header

			header = new GridHeader(metric);
			layout.AddAutoRow();
			layout.Add(header, 0, 0);

			// Grid

			string name = metric.PluginName + "Grid";
			// The grid type is looked up by name, so a metric with PluginName "PluginPointAdd"
			// needs a class named PluginPointAddGrid.
			Grid = DXResource.CreateInstance(name) as PluginGrid;
			Grid.Init(data);
			// 45 leaves room for the header and row spacing; a grid height of 300 gives a card of
			// 345.
			HeightRequest = Grid.HeightRequest + 45;

			layout.AddStarRow();
			layout.Add(Grid, 0, 1);
		}

		#endregion
	}
}
