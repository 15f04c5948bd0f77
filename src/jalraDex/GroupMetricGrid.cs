/*
 * Shows one group's header above a grid of per-metric views for the activity's drill. The
 * constructor creates one plugin view per drill metric and keeps it for the life of the control.
 * UpdateLayout can run repeatedly: each call throws away the previous grid, builds a new one with
 * the given column count, places the kept views in row order, and records the resulting height in
 * ViewHt.
 */
using System.Collections.Generic;
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class GroupMetricGrid : DXStackLayout
	{
		private const double MetricSpacing = 2;

		public double ViewHt { get; private set; }

		private readonly GroupHeader header;
		private DXGridLayout grid;
		private readonly List<PluginGroup> groupMetricViews;
		private readonly Activity activity;

		/**********************************************************************/
		#region Public methods
		/**********************************************************************/

		public GroupMetricGrid(RecordForm parent, Activity activity, Group group)
		{
			this.activity = activity;
			BackgroundColor = DXStyle.Dark1;
			Orientation = StackOrientation.Vertical;
			// Bottom padding is MetricSpacing - 1, that is, 1 unit.
			Padding = new Thickness(0, 0, 0, MetricSpacing - 1);
			Spacing = 0;
			
			Drill drill = activity.Drill;
			
			header = new GroupHeader(parent, activity, group);
			Add(header);
			
			groupMetricViews = new List<PluginGroup>(drill.MetricCount);
			foreach (Metric metric in drill.Metrics)
			{
				// The view type is looked up by the metric's plugin name with "Group" appended.
				// The object created must be a PluginGroup, because the result is used without a
				// null check.
				PluginGroup metricColumn = DXResource.CreateInstance(metric.PluginName + "Group") as PluginGroup;
				metricColumn.Init(activity, group, metric);
				groupMetricViews.Add(metricColumn);
			}
		}

		public void UpdateLayout(LayoutType size, int columns)
		{
			header.UpdateLayout(size);

			// The old grid is emptied and removed so that the reused metric views can be placed in
			// the new grid.
			if (grid != null)
			{
				grid.Clear();
				Remove(grid);
				grid = null;
			}
			
			Drill drill = activity.Drill;
			grid = new DXGridLayout
			{
				Padding = 0,
				RowSpacing = MetricSpacing,
				ColumnSpacing = drill.IsMultiGroup ? MetricSpacing : 5,
				BackgroundColor = DXStyle.Dark2,
				Vertical = LayoutOptions.FillAndExpand
			};
			Add(grid);

			int metricCount = drill.MetricCount;
			if (metricCount > 0)
			{
				const double HeaderHt = 25;
				const double RowHt = 41;

				// columns must be positive when there are metrics, since it is used as a divisor.
				// For example, 5 metrics in 3 columns give rowCols 1, cols 3, and rows 2 because
				// of the remainder.
				int rowCols = metricCount / columns;
				int cols = metricCount <= columns ? metricCount : columns;
				int rows = metricCount <= columns ? 1 : metricCount % columns == 0 ? rowCols : rowCols + 1;
				// Header height plus the row heights plus the gaps between rows. For 2 rows this
				// is 25 + 82 + 2 = 109. ViewHt keeps its last value when the drill has no metrics.
				ViewHt = System.Math.Max(HeaderHt + rows * RowHt + MetricSpacing * (rows - 1), 0);
					
				// Add rows
				for (int r = 0; r < rows; r++)
				{
					grid.AddStarRow();
				}
					
				// Add columns
				for (int c = 0; c < cols; c++)
				{
					grid.AddStarColumn();
				}
					
				// Add metrics
				for (int r = 0; r < rows; r++)
				{
					for (int c = 0; c < cols; c++)
					{
						// Cells are filled row by row. With 5 metrics and 3 columns, the cell at
						// index 5 is past the last metric and gets an empty view.
						int i = r * cols + c;
						// Each empty cell takes a view of its own, as a view has only one parent.
						PluginGroup view = i < metricCount ? groupMetricViews[i] : new PluginGroup();
						grid.Add(view, c, r);
					}
				}
			}
		}
		#endregion
	}
}
