/*
 * Shows a group's running count and total for a point-add metric, fed by messages from
 * PluginPointAddView instances. Each view sends its adds, resets and undos under "PluginPointAdd";
 * StatForGroup filters them and UpdateGroup adjusts the sums. Tapping the group's reset zeroes the
 * sums and sends a reset stat back, so the views of that metric reset too.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.UI;
using TorvoVik.Utils;

namespace jalraDex
{
	public class PluginPointAddGroup : PluginGroup
	{
		#region --- Variables ---

		float count;
		float total;
		bool showCount;

		DXLabel countHeader;
		DXLabel totalHeader;
		DXLabel countLbl;
		DXLabel totalLbl;

		DXIconButton resetBtn;

		#endregion

		#region --- Overrides ---

		protected override void InitLogic()
		{
			base.InitLogic();

			count = 0;
			total = 0;
			// With a step of 1, each add adds 1, so the count would equal the total.
			showCount = metric.Step != 1; // 1 is default

			MessagingCenter.Subscribe<PluginPointAddView, Stat>(this, "PluginPointAdd", (sender, stat) =>
			{
				if (StatForGroup(stat))
				{
					UpdateGroup(stat);
				}
			});
		}

		protected override void InitUI()
		{
			base.InitUI();

			countHeader = new DXLabel()
			{
				IsVisible = showCount,
				Text = DXString.Get("record.metric.count"),
			};
			StyleHeader(countHeader);
			AddFixedColumn(ColumnWd);
			Add(countHeader, 1, 0);

			totalHeader = new DXLabel()
			{
				Text = DXString.Get("record.metric.total"),
			};
			StyleHeader(totalHeader);
			// Non-integer metrics get the wider column to fit their decimals.
			AddFixedColumn(metric.IsIntegerValue ? ColumnWd : WideColumnWd);
			Add(totalHeader, 2, 0);

			countLbl = new DXLabel()
			{
				IsVisible = showCount,
			};
			StyleValue(countLbl);
			Add(countLbl, 1, 1);

			totalLbl = new DXLabel()
			{
				
			};
			StyleValue(totalLbl);
			Add(totalLbl, 2, 1);

			if (HasReset)
			{
				double size = 26;

				resetBtn = new DXIconButton()
				{
					Resource = "reset",
					IconColor = DXStyle.Light4,
					Size = size,
					Margin = new Thickness(0, 10, 0, 0),
					Horizontal = LayoutOptions.End,
					Vertical = LayoutOptions.Center,
					ButtonTapped = OnResetTapped,
				};

				AddFixedColumn(size);
				// The reset button spans the header and value rows in its own column.
				Add(resetBtn, 3, 0, 1, 2);
			}

			UpdateValues();
		}

		void UpdateGroup(Stat stat)
		{
			bool undo = stat.IsUndo;

			if (stat.IsReset)
			{
				float ct = stat.Value1;
				// The view's total counts from StartValue, which the group never added.
				float tot = stat.Value2 - metric.StartValue.Value;

				// A view's reset stat carries its count and total from before the reset in Value1
				// and Value2, so the group subtracts them; an undo of that reset adds them back.
				// Example: with StartValue 10 and a view total of 16 after three adds, the group's
				// count changes by -3 and its total by -6.
				count += undo ? ct : -ct;
				total += undo ? tot : -tot;
			}
			else
			{
				float val = (float)stat.Value;

				count += undo ? -1 : 1;
				total += undo ? -val : val;
			}

			UpdateValues();
		}

		void UpdateValues()
		{
			if (showCount)
			{
				countLbl.Text = count.ToString();
			}

			totalLbl.Text = total.ToString(metric.NumberFormat);

			if (HasReset)
			{
				resetBtn.IsVisible = count > 0;
			}
		}

		#endregion

		#region --- Buttons ---

		void OnResetTapped()
		{
			count = 0;
			total = 0;

			UpdateValues();

			// Sent with IsReset so views of this group's metric reset themselves; no Value is set.
			Stat stat = new Stat()
			{
				Group = group,
				Metric = metric,
				MetricId = metric.UniqueId,
				IsReset = true,
			};
			MessagingCenter.Send(this, "PluginPointAdd", stat);
		}

		#endregion
	}
}
