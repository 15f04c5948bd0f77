/*
 * Analysis grid for point-add metrics with three columns: player, count and total. CalculateRow
 * adds each stat to its player's row and to the shared total row, and PopulateTotals reads that
 * total row back by column index.
 */
using Xamarin.Forms;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Container;

namespace jalraDex
{
	public class PluginPointAddGrid : PluginGrid
	{
		#region --- Enums ---

		enum ColumnName
		{
			Player,
			Count,
			Total
		}

		#endregion

		#region --- Overrides ---

		/// <summary>
		/// Must match the number of ColumnName values, because PopulateTotals casts the column
		/// index to that enum.
		/// </summary>
		protected override int GetColumnCount()
		{
			return 3;
		}

		protected override PluginData CreateRow()
		{
			return new PluginPointAddData();
		}

		protected override void CalculateRow(Stat stat, PluginData data)
		{
			PluginPointAddData stats = data as PluginPointAddData;

			float value = (float)stat.Value;

			// Example: stats of 2 and 3 for one player give Count 2 and Total 5, both in that row
			// and in the total row.
			stats.Count += 1;
			stats.Total += value;

			PluginPointAddData totals = totalRow as PluginPointAddData;

			totals.Count += 1;
			totals.Total += value;
		}

		protected override object PopulateTotals(int column)
		{
			PluginPointAddData totals = totalRow as PluginPointAddData;

			switch ((ColumnName)column)
			{
				case ColumnName.Player:
					return totalStr;

				case ColumnName.Count:
					return totals.Count;

				case ColumnName.Total:
					return totals.Total;
			}

			return null;
		}

		protected override void Format()
		{
			base.Format();

			IntColumn countColumn = new IntColumn()
			{
				Key = "Count",
				Resource = "grid.count",
			};
			StyleColumn(countColumn);
			Add(countColumn);

			AddTotalColumn();
		}

		#endregion
	}
}
