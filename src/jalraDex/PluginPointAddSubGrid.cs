
/*
 * Analysis grid with five columns: player, subtractions, additions, count and total. A stat's sign
 * decides whether it counts as a sub or an add. Every stat counts toward Count and Total, both in
 * its player's row and in the total row.
 */
namespace jalraDex
{
	public class PluginPointAddSubGrid : PluginGrid
	{
		#region --- Enums ---

		enum ColumnName
		{
			Player,
			Subs,
			Adds,
			Count,
			Total,
		}

		#endregion

		#region --- Overrides ---

		protected override int GetColumnCount()
		{
			// Must match the ColumnName values that PopulateTotals casts to.
			return 5;
		}

		protected override PluginData CreateRow()
		{
			return new PluginPointAddSubData();
		}

		protected override void CalculateRow(Stat stat, PluginData data)
		{
			PluginPointAddSubData row = data as PluginPointAddSubData;

			float value = (float)stat.Value;

			// Zero counts as neither. Example: values 2, -1 and 0 give Subs 1, Adds 1, Count 3 and
			// Total 1.
			float subs = value < 0 ? 1 : 0;
			float adds = value > 0 ? 1 : 0;

			row.Subs += subs;
			row.Adds += adds;
			row.Count += 1;
			row.Total += value;

			PluginPointAddSubData totals = totalRow as PluginPointAddSubData;

			totals.Subs += subs;
			totals.Adds += adds;
			totals.Count += 1;
			totals.Total += value;
		}

		protected override object PopulateTotals(int column)
		{
			PluginPointAddSubData totals = totalRow as PluginPointAddSubData;

			switch ((ColumnName)column)
			{
				case ColumnName.Player:
					return totalStr;

				case ColumnName.Subs:
					return totals.Subs;

				case ColumnName.Adds:
					return totals.Adds;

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

			// Columns are added in ColumnName order: Subs, Adds and Count, then the total column.
			IntColumn subsColumn = new IntColumn()
			{
				Key = "Subs",
				Resource = "grid.sub",
			};
			StyleColumn(subsColumn);
			Add(subsColumn);

			IntColumn addsColumn = new IntColumn()
			{
				Key = "Adds",
				Resource = "grid.add",
			};
			StyleColumn(addsColumn);
			Add(addsColumn);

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
