/*
 * Shows a modal popup in which the user picks one or more players from a given list. Players can
 * be preselected or shown faded. OK stays disabled until at least one player is selected. OK hands
 * the selected players to Selected and closes the popup, and Cancel calls Cancelled and closes it.
 * Call SetPlayers before showing the popup, because that is where the popup's size is set.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class GroupSelector : DXPopup
	{
		private const double ButtonHt = 45;

		public Action<List<Player>> Selected { get; set; }
		public Action Cancelled { get; set; }

		/**********************************************************************/
		#region Private data
		/**********************************************************************/

		private readonly PlayerList list;
		private readonly DXButton okBtn;
		private readonly DXButton cancelBtn;
		#endregion

		/**********************************************************************/
		#region Public methods
		/**********************************************************************/

		public GroupSelector()
		{
			IsModal = true;
			
			DXGridLayout content = new DXGridLayout
			{
				BackgroundColor = DXStyle.Light4,
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			
			// An unsorted multi-select list, so players appear in the order passed to SetPlayers.
			list = new PlayerList(false)
			{
				Mode = PlayerList.ListMode.MultiSelect,
				IsSorted = false,
				ItemChanged = OnItemChanged
			};

			DXGridLayout footer = new DXGridLayout
			{
				BackgroundColor = DXStyle.Light2,
				Margin = new Thickness(),
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 5,
				Horizontal = LayoutOptions.FillAndExpand,
				Vertical = LayoutOptions.FillAndExpand
			};
			
			cancelBtn = new DXButton
			{
				Type = DXButton.ButtonType.Neutral,
				Resource = "alert.cancel",
				TextSize = 14,
				Margin = new Thickness(0, 6, 0, 0),
				Horizontal = LayoutOptions.End,
				Vertical = LayoutOptions.Start,
				ButtonWd = 70,
				ButtonHt = 30,
				ButtonTapped = OnCancelTapped
			};

			okBtn = new DXButton
			{
				Type = DXButton.ButtonType.Positive,
				Resource = "alert.ok",
				TextSize = 14,
				Margin = new Thickness(0, 6, 0, 0),
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Start,
				ButtonWd = 60,
				ButtonHt = 30,
				ButtonTapped = OnOkTapped,
				IsDisabled = true
			};

			// The 52/48 split, with Cancel aligned right and OK aligned left, places the two
			// buttons side by side just off the centre.
			footer.AddStarColumn(52);
			footer.AddStarColumn(48);
			footer.Add(cancelBtn, 0, 0);
			footer.Add(okBtn, 1, 0);

			content.AddStarRow();
			content.AddFixedRow(ButtonHt);
			content.Add(list, 0, 0);
			content.Add(footer, 0, 1);

			Title = DXString.Get("record.group.title");
			SetContent(content);
		}
		
		public void SetPlayers(List<Player> players, List<Player> selected, List<Player> reduced)
		{
			List<PlayerListItem> items = new List<PlayerListItem>();
			foreach (Player player in players)
			{
				// Membership in selected and reduced is tested with List.Contains, which uses
				// Player equality. All three lists must be non-null.
				items.Add(new PlayerListItem { IsSelected = selected.Contains(player), IsReduced = reduced.Contains(player), Player = player });
			}
			list.SetItems(items);
			ViewWidth = 300;
			// The height is the list's own height plus the 45-unit footer plus 2 extra units. The
			// width is fixed at 300.
			ViewHeight = list.ViewHeight + ButtonHt + 2;
		} 
		#endregion

		/**********************************************************************/
		#region Event handlers
		/**********************************************************************/

		private void OnItemChanged()
		{
			List<PlayerListItem> selected = list.GetSelectedItems();
			okBtn.IsDisabled = selected.Count == 0;		
		}

		private void OnOkTapped()
		{
			List<Player> selected = list.GetSelectedPlayers();
			Selected?.Invoke(selected);
			Hide();
		}

		private void OnCancelTapped()
		{
			Cancelled?.Invoke();
			Hide();
		}
		#endregion
	}
}
