/*
 * Recording control for a point-add metric: a running total that starts at the metric's
 * StartValue, a plus button that adds the step, and an optional reset button. Each add or reset
 * goes through RecordStat, which updates count and total, stores the old values on the stat for
 * undo, pushes it to RecordUndo and tells the group. HandleUndo reverses a stat and sends it again
 * marked IsUndo. Resets from the group arrive by message and are recorded without sending anything
 * back.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using TorvoVik.UI;

namespace jalraDex
{
	public class PluginPointAddView : PluginView
	{
		#region --- Variables ---

		float count;
		float total;
		bool showCount;

		DXLabel countLbl;
		DXLabel totalLbl;

		DXIconButton addBtn;
		DXIconButton resetBtn;

		string addStr;
		string resetStr;
		string countStr;

		#endregion

		#region --- Overrides ---

		protected override void InitLogic()
		{
			base.InitLogic();

			count = 0;
			total = metric.StartValue.Value;
			showCount = metric.Step != 1; // 1 is default

			MessagingCenter.Subscribe<PluginPointAddGroup, Stat>(this, "PluginPointAdd", (sender, stat) =>
			{
				if (stat.Group.Equals(group) && StatForMetric(stat))
				{
					// float.MinValue is the marker that RecordStat treats as a reset.
					RecordStat(stat, float.MinValue);
				}
			});
		}

		protected override async void RecordStat(Stat stat, float? value)
		{
			base.RecordStat(stat, value);

			bool isReset = value != null && value == float.MinValue;

			// There is nothing to reset when no adds were made.
			if (isReset && count == 0)
			{
				return;
			}

			// A reset that came from the group (it carries no player) is stored as this player's
			// reset but not sent back, which avoids a message loop and a second subtraction.
			bool fromGroup = stat != null && stat.IsReset && stat.Player == null;

			float oldCount = count;
			float oldTotal = total;

			if (isReset)
			{
				// Reset sets the total back to StartValue.
				count = 0;
				total = metric.StartValue.Value;
			}
			else
			{
				count += 1;
				total += (float)value;
			}

			if (stat == null || fromGroup)
			{
				// Value1 and Value2 keep the count and total from before this change; HandleUndo
				// restores them for a reset, and the group subtracts them. Example: StartValue 0,
				// step 2.5, two adds, then a reset stores Value1 2 and Value2 5.
				stat = await CreateStat(new Stat()
				{
					IsReset = isReset,
					Action = isReset ? resetStr : addStr,
					Value = value,
					Count = count,
					Total = total,
					Value1 = oldCount,
					Value2 = oldTotal,
				});
			}

			RecordUndo.Instance.Push(stat);
			if (!fromGroup)
			{
				MessagingCenter.Send(this, "PluginPointAdd", stat);
			}

			UpdateValues();
		}

		protected override void HandleUndo(Stat stat)
		{
			if (StatForView(stat))
			{
				if (stat.IsReset)
				{
					// An undone reset restores the saved values; an undone add takes back one
					// count and its value.
					count = stat.Value1;
					total = stat.Value2;
				}
				else
				{
					count -= 1;
					total -= (float)stat.Value;
				}

				UpdateValues();

				// Marked as undo so the group reverses its sums instead of adding to them.
				stat.IsUndo = true;
				MessagingCenter.Send(this, "PluginPointAdd", stat);
			}
		}

		protected override void InitUI()
		{
			base.InitUI();

			addStr = DXString.Get("record.metric.add");
			resetStr = DXString.Get("record.metric.reset");
			countStr = DXString.Get("record.metric.count");

			// Row 1

			countLbl = new DXLabel()
            {
				IsVisible = showCount,
			};
			StyleHeader(countLbl);

			row1.AddAutoColumn();
			row1.Add(countLbl, 2, 0);

			// Row 2

			row2.ColumnSpacing = 10;

			totalLbl = new DXLabel()
			{
				Margin = new Thickness(0, -4, 0, 0),
			};
			StyleDigits(totalLbl);

			row2.AddAutoColumn();
			row2.Add(totalLbl, 0, 0);

			addBtn = new DXIconButton()
			{
				Resource = "plus",
				Color = DXStyle.Positive,
				ButtonTapped = OnAddTapped,
			};
			StyleIconButton(addBtn);

			row2.AddFixedColumn(27);
			row2.Add(addBtn, 1, 0);

			if (HasReset)
			{
				resetBtn = new DXIconButton()
				{
					Resource = "reset",
					IconColor = DXStyle.Action,
					Size = ButtonHt,
					Margin = 0,
					Horizontal = LayoutOptions.End,
					Vertical = LayoutOptions.End,
					HasShadow = true,
					ShowTap = true,
					ButtonTapped = OnResetTapped,
				};

				row2.AddStarColumn();
				row2.Add(resetBtn, 2, 0);
			}
			
			UpdateValues();
		}

		void UpdateValues()
		{
			if (showCount)
			{
				countLbl.Text = String.Format("{0} {1}", countStr, count);
			}

			totalLbl.Text = total.ToString(metric.NumberFormat);

			// The reset button shows only once there is something to reset.
			if (HasReset)
			{
				resetBtn.IsVisible = count > 0;
			}
		}

		#endregion

		#region --- Buttons ---

		void OnAddTapped()
		{
			RecordStat(null, metric.Step);
		}

		void OnResetTapped()
		{
			RecordStat(null, float.MinValue);
		}

		#endregion
	}
}
