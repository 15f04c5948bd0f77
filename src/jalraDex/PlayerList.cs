/*
 * A Syncfusion list of player items whose mode decides which of swipe delete, drag reorder and
 * checkbox selection are on. SetItems sizes the view from the item count and shows a copy of the
 * items, sorted by last name when IsSorted is set, while keeping the given list so sorting can be
 * turned off again. Swipe, drag and checkbox changes go out through Deleted, Reordered and
 * ItemChanged; selection and key queries read items in the order shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Control.List;

namespace jalraDex 
{
    public class PlayerList : DXListView 
    {
        /// <summary>
        /// SingleSelect turns on nothing but swipe delete; MultiReorder turns on both reorder and
        /// select.
        /// </summary>
        public enum ListMode
        {
            Delete,
            Reorder,
            MultiSelect,
            MultiReorder,
            SingleSelect
        };

        private const double ListWd = 300;
		private const double ScrollRows = 9.5;
        private const double DividerHt = 1;

		// --------------- properties ------------ 

		private ListMode listMode;
		/// <summary>
		/// Hides the base list's Mode; setting it rebuilds swipe, drag and the row template through
		/// UpdateMode.
		/// </summary>
		public new ListMode Mode
		{
			get { return listMode; }
			set { UpdateMode(value); }
		}

		/// <summary>
		/// Reorder modes and SingleSelect (a sorted list, which can't be reordered) also allow
		/// swipe delete.
		/// </summary>
		public bool HasDelete => listMode == ListMode.Delete || listMode == ListMode.SingleSelect || HasReorder;

		public bool HasReorder => listMode == ListMode.Reorder || listMode == ListMode.MultiReorder;
		public bool HasSelect => listMode == ListMode.MultiSelect || listMode == ListMode.MultiReorder;

		private bool sorted;
		public bool IsSorted
		{
			get { return sorted; }
			set { UpdateSort(value); }
		}

		/// <summary>
		/// These hide the base sizes and are only set by SetItems.
		/// </summary>
		public new double ViewWidth
		{
			get { return base.WidthRequest; }
			private set { base.WidthRequest = value; }
		}

		public new double ViewHeight
		{
			get { return base.HeightRequest; }
			private set { base.HeightRequest = value; }
		}

        // --------------- callbacks ------------ 

		public Action<PlayerListItem> Deleted { get; set; }
		public Action Reordered { get; set; }
		public Action ItemChanged { get; set; }

		private PlayerListItem deleteItem;
		// The order last given to SetItems, which turning sort off goes back to.
		private List<PlayerListItem> unsortedItems;

		// --------------- constructors ------------ 

        public PlayerList(bool readOnly) 
        {
			BackgroundColor = DXStyle.Light1;
			Padding = 0;

            RowHeight = PlayerListTemplate.RowHt;
			ItemSpacing = DividerHt;
			
			// The base list's own Mode is set here, since Mode on this class means ListMode.
			base.Mode = SelectMode.None;
			Orientation = Syncfusion.ListView.XForms.Orientation.Vertical;
			AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.None;
			LoadMoreOption = Syncfusion.ListView.XForms.LoadMoreOption.None;

			ItemSize = PlayerListTemplate.RowHt;
            ItemSpacing = DividerHt;

            IsScrollingEnabled = true;
            IsScrollBarVisible = true;
            SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple;

			SetDisabled(readOnly);
        }

		// --------------- methods ------------ 

        private void SetDisabled(bool disabled)
		{
			IsEnabled = !disabled;
            Opacity = disabled ? 0.5 : 1;
		}

		private void Reload()
        {
			// Sorting starts from the order shown (drags included); unsorting goes back to the
			// order last given.
			var items = sorted ? GetItems() : unsortedItems;
			if (items != null)
			{
				SetItems(items); 
			}
        }

        private void UpdateSort(bool sorted)
		{
			this.sorted = sorted;
            Reload();
        }

        private void UpdateMode(ListMode mode) 
        {
			// The mode is stored first, since HasDelete, HasReorder and HasSelect read it and each
			// row template reads them when it is built.
			listMode = mode;

			var deleteHt = PlayerListTemplate.RowHt;

			AllowSwiping = HasDelete;
            if (HasDelete)
            {
				SwipeOffset = deleteHt;
                // With 40-high rows the delete area opens 40 wide, with a swipe threshold of 20.
                SwipeThreshold = deleteHt/2;
                RightSwipeTemplate = new DataTemplate(() => new DXListDelete{ Deleted = OnItemDeleted });
                // Removed first, so setting the mode again does not add them twice.
                SwipeEnded -= OnSwipeEnded;
                SwipeEnded += OnSwipeEnded;
                SwipeReset -= OnSwipeReset;
                SwipeReset += OnSwipeReset;
            }

            DragStartMode = HasReorder ? Syncfusion.ListView.XForms.DragStartMode.OnHold : Syncfusion.ListView.XForms.DragStartMode.None;
            if (HasReorder)
            {
                var autoScroller = AutoScroller;
                autoScroller.ScrollMargin = 15;
                autoScroller.Interval = TimeSpan.FromMilliseconds(150);
                autoScroller.AllowOutsideScroll = true;

                // UpdateSource makes a drop move the item inside ItemsSource itself, so GetItems
                // and GetKeys see the new order.
                DragDropController.UpdateSource = true;
                ItemDragging -= OnItemDragging;
                ItemDragging += OnItemDragging;
            }

			// The template is rebuilt on every mode change because each row reads the list's
			// reorder and select flags only when it is created.
			ItemTemplate = new DataTemplate(() => new PlayerListTemplate(this, OnItemChanged));
			RefreshView();
        }

		public List<PlayerListItem> GetItems()
        {
            return ItemsSource as List<PlayerListItem>;
        }

        public void SetItems(List<PlayerListItem> items)
        {
            unsortedItems = items;
            var itemCount = items.Count;

			var rowHt = PlayerListTemplate.RowHt;
			// Rows plus one more divider than rows: 5 items give 200 + 6 = 206, and with the 2
			// added, 208. Past 9.5 rows the cap of 41 × 9.5 + 1 = 390.5 holds and the list
			// scrolls.
			var listHt = rowHt * itemCount + DividerHt * (itemCount + 1);
            var maxHt = (rowHt + DividerHt) * ScrollRows + DividerHt;
            ViewWidth = ListWd;
            ViewHeight = Math.Min(listHt, maxHt) + 2;

            // OrderBy keeps equal last names in their given order; the source is always a new
            // list, so changes to it leave unsortedItems alone.
            var data = IsSorted ? items.OrderBy(pli => pli.LastName).ToList() : items;

            ItemsSource = new List<PlayerListItem>(data);
        }

        // --------- selection ------

        public void RemoveItem(PlayerListItem item)
        {
            var items = GetItems();
            // The shown list and the kept order are separate lists after SetItems, so the item is
            // removed from both, or a later sort change would bring it back.
            items.Remove(item);
            unsortedItems.Remove(item);
        }

        public int SelectedCount()
        {
            var selected = GetSelectedItems();
            return selected.Count;
        }

		public List<PlayerListItem> GetSelectedItems() 
        {
            var items = new List<PlayerListItem>();

            // Reads IsSelected, which each row's checkbox binds two-way, and keeps the display
            // order.
            var viewItems = GetItems();
            foreach (var item in viewItems) 
            {
                if (item.IsSelected)
                {
                    items.Add(item);
                }
			}

            return items;
        }

        public List<string> GetKeys()
        {
			var keys = new List<string>();

			var viewItems = GetItems();
			foreach (var item in viewItems)
			{
				// Keys follow the order shown, so drags and sorting decide their order.
				keys.Add(item.Player.UniqueId);
			}

			return keys;
        }

		public List<Player> GetSelectedPlayers()
        {
			var players = new List<Player>();

            var items = GetSelectedItems();
			foreach (var item in items)
			{
				players.Add(item.Player);
			}

			return players;
        }

        // --------- events ------

        private void OnItemChanged()
        {
            ItemChanged?.Invoke();
        }

        private void OnSwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs args) 
        {
            if (args.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left) 
            {
                // A left swipe opens the delete area, so its item is kept for OnItemDeleted; a
                // swipe the other way is closed at once.
                deleteItem = args.ItemData as PlayerListItem;
            }
			else 
            {
                ResetSwipe(false);
            }
        }

        private void OnSwipeReset(object sender, ResetSwipeEventArgs args) 
        {
			// Clearing here means a delete tap only acts on a row still swiped open.
			deleteItem = null;
        }

		private void OnItemDeleted()
        {
            if (deleteItem != null)
            {
                // The item is only reported; removing it is left to the handler, for example
                // through RemoveItem.
                Deleted?.Invoke(deleteItem);
            }
		}

		private void OnItemDragging(object sender, ItemDraggingEventArgs args)
		{
			if (args.Action == Syncfusion.ListView.XForms.DragAction.Drop)
			{
                // Only a drop is reported, not each drag step.
                Reordered?.Invoke();
			}
		}
    }
}
