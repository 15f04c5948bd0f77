/*
 * Hosts the editor for a group's player roster: a title row, a player list that starts hidden, and
 * a footer with an add button. SetPlayers loads the roster. Adding, deleting or reordering players
 * sets HasChanges and asks the owning form to refresh its save state. Adding opens a menu of the
 * season's players who are not yet in the list. The chosen players are appended to the list, and
 * the add button is disabled once the list is as long as the season's roster.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
    public class GroupBuilder : DXGridLayout
	{
		/// <summary>
		/// Set only by user edits (add, delete, reorder). Loading a roster through SetPlayers
		/// leaves it unchanged.
		/// </summary>
		public bool HasChanges { get; private set; }

		/// <summary>
		/// Write-only shortcut that forwards to UpdateSort.
		/// </summary>
		public bool IsSorted
		{
			set => UpdateSort(value);
		}

		/**********************************************************************/
		#region Private data
		/**********************************************************************/

		private readonly DXLabel addLbl;
		private readonly DXIconButton addBtn;
		
		private readonly PlayerList playerList;
		/// <summary>
		/// Rebuilt on every add tap and kept so that the selection and cancel handlers can hide the
		/// menu they belong to.
		/// </summary>
		private PlayerListMenu playerMenu;
		
		/// <summary>
		/// Reused buffer that SetPlayers clears and refills on each call.
		/// </summary>
		private readonly List<PlayerListItem> playerItems;
		private readonly GroupForm form;
		private readonly Season season;
		#endregion

		/**********************************************************************/
		#region Public methods
		/**********************************************************************/

		public GroupBuilder(GroupForm form, Season season)
		{
			this.form = form;
			this.season = season;

			bool isIos = DXDevice.IsIOS;

			playerItems = new List<PlayerListItem>();
			
			BackgroundColor = DXStyle.Accent1;
			Padding = 24;
			RowSpacing = 10;
			ColumnSpacing = 0;

			double addHeaderHt = 17;
			DXLabel titleLbl = new DXLabel
			{
				Text = DXString.Get("group.builder"),
				TextColor = DXStyle.Dark1,
				FontResource = DXLabel.FontType.RobotoBold,
				FontSize = addHeaderHt,			
				Margin = DXUtils.Top(isIos ? 0 : -5)
			};
			
			// Hidden until it holds at least one player, so an empty group shows only the title
			// and the add footer.
			playerList = new PlayerList(form.IsReadOnly)
			{
				IsVisible = false,
				Reordered = OnReordered,
				Deleted = OnDeleted
			};
		
			DXGridLayout footer = new DXGridLayout
			{
				Padding = 0, 
				RowSpacing = 0, 
				ColumnSpacing = 0
			};
			
			addLbl = new DXLabel
			{
				Text = DXString.Get("group.builder.add"),
				TextColor = DXStyle.Dark4,
				FontResource = DXLabel.FontType.Roboto,
				FontSize = 14,
				Margin = new Thickness(0, 0, 5, 0),
				Horizontal = LayoutOptions.End,
				Vertical = LayoutOptions.Center
			};
			
			addBtn = new DXIconButton
			{
				Resource = "add",
				Shape = DXIcon.ShapeType.Circle,
				Color = DXStyle.Positive,
				IconColor = DXStyle.Light4,
				IconScale = 0.75f,
				Horizontal = LayoutOptions.End,
				Vertical = LayoutOptions.Center,
				IsSticky = true,
				HasShadow = true,
				ButtonTapped = OnAddTapped
			};
			
			double footerHt = 45;
			footer.AddStarColumn();
			footer.AddFixedColumn(footerHt);
			footer.Add(addLbl, 0, 0);
			footer.Add(addBtn, 1, 0);
			
			// Rows are a fixed 17-unit title, an auto-height list, and a 45-unit footer matching
			// the add button's square column.
			AddFixedRow(addHeaderHt);
			AddAutoRow();
			AddFixedRow(footerHt);
			Add(titleLbl, 0, 0);
			Add(playerList, 0, 1);
			Add(footer, 0, 2);
		}
		
		public void Init(bool readOnly)
		{
			// Only hides the add controls. The list's own read-only behaviour was fixed when the
			// list was built from form.IsReadOnly.
			addLbl.IsVisible = !readOnly;
			addBtn.IsVisible = !readOnly;
		}

		public bool IsValid()
		{
			List<string> keys = playerList.GetKeys();
			// A group needs at least one player, so a null or empty key list is invalid.
			return keys != null && keys.Count > 0;
		}
		
		public void UpdateSort(bool sorted)
		{
			playerList.IsSorted = sorted;
			// A sorted list allows only single selection, while an unsorted list switches to a
			// mode that allows reordering.
			playerList.Mode = sorted ? PlayerList.ListMode.SingleSelect : PlayerList.ListMode.MultiReorder;
		}
		
		private void UpdateAdd()
		{
			List<PlayerListItem> items = playerList.GetItems();
			// Compares the list length with the season roster size. For example, 12 listed players
			// against a 12-player roster disables the button.
			addBtn.IsDisabled = items.Count >= season.Players.Count;			
		}

		public List<string> GetPlayerKeys()
		{
			return playerList.GetKeys();
		}

		public void SetPlayers(List<Player> players)
		{
			playerItems.Clear();
			// A null roster is treated as empty: the list is cleared and hidden.
			if (players != null)
			{
				foreach (Player player in players)
				{
					playerItems.Add(new PlayerListItem { Player = player });
				}
			}
			playerList.SetItems(playerItems);
			playerList.IsVisible = playerItems.Count > 0;
			UpdateAdd();
		}

		#endregion
		/**********************************************************************/
		#region Private methods
		/**********************************************************************/

		private bool ContainsPlayer(List<PlayerListItem> items, Player player) 
		{
			foreach (PlayerListItem item in items)
			{
				// Linear search using Player.Equals, so membership follows that type's equality.
				if (item.Player.Equals(player))
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		/**********************************************************************/
		#region Event handlers
		/**********************************************************************/

		private void OnAddTapped()
		{
			playerMenu = new PlayerListMenu
			{
				Title = DXString.Get("group.builder.add"),
				Selected = OnSelected,
				Cancelled = OnCancelled
			};
			
			List<PlayerListItem> items = new List<PlayerListItem>();
			List<Player> players = season.GetPlayers(true);
			List<PlayerListItem> groupPlayers = playerList.GetItems();
			// Keeps only the season players who are not yet in the group. This costs one
			// ContainsPlayer scan per season player.
			foreach (Player player in players)
			{
				if (!ContainsPlayer(groupPlayers, player))
				{
					items.Add(new PlayerListItem { Player = player });
				}
			}
			playerMenu.SetItems(items);
			
			// The menu is sized in its SetItems, so items must be set before the menu is shown.
			playerMenu.ShowFromView(addBtn, 0, 0);
		}
		
		private void OnSelected(List<PlayerListItem> selected)
		{
			// Builds a new list from the current items so that the selection can be appended
			// without editing the list's own collection directly.
			List<PlayerListItem> items = new List<PlayerListItem>(playerList.GetItems());
			items.AddRange(selected);
			playerList.SetItems(items);
			playerList.IsVisible = true;
			// The menu does not hide itself, so each of its callbacks here must hide it.
			playerMenu.Hide();
			addBtn.Reset();
			HasChanges = true;
			UpdateAdd();
			form.UpdateSave();
		}

		private void OnCancelled()
		{
			playerMenu.Hide();
			addBtn.Reset();
		}

		private void OnReordered()
		{
			HasChanges = true;
			form.UpdateSave();
		}

		private void OnDeleted(PlayerListItem item)
		{
			List<PlayerListItem> items = playerList.GetItems();
			items.Remove(item);
			// Deleting does not hide the list when it becomes empty. Visibility is changed only by
			// SetPlayers and OnSelected.
			playerList.SetItems(items);
			HasChanges = true;
			UpdateAdd();
			form.UpdateSave();
		}
		#endregion
	}
}
