/*
 * A Syncfusion list view preset for a vertical list with fixed row height, with swiping, dragging
 * and load-more turned off. Selection starts disabled. Once Mode is set to Single, a tap selects a
 * row and OnSelectionChanged passes the first newly selected item to ItemSelected. Subclasses can
 * override OnSelectionChanging.
 */
using System;
using SfListView = Syncfusion.ListView.XForms;

namespace TorvoVik.UI.Control.List {
	public class DXListView : SfListView.SfListView {
		

		/// <summary>
		/// The cast in Mode relies on these numbers matching the underlying values of Syncfusion's
		/// SelectionMode.
		/// </summary>
		public enum SelectMode {  Single = 0, None = 3 }

		//============================================================================
		// member data

		public Action<Object> ItemSelected { get; set; }

		//============================================================================
		// construction and initialization

		public DXListView() {

			this.BackgroundColor = DXStyle.Light2;

			this.Orientation = SfListView.Orientation.Vertical;
			this.AutoFitMode = SfListView.AutoFitMode.None;                 // 'Height' not supported
			this.LoadMoreOption = SfListView.LoadMoreOption.None;

			this.ItemSize = 40;
			this.ItemSpacing = 0;
			this.IsScrollingEnabled = true;
			this.IsScrollBarVisible = true;

			// appearance
			this.AllowSwiping = false;
			this.DragStartMode = SfListView.DragStartMode.None;

			// select
			this.SelectionMode = SfListView.SelectionMode.None;
			this.SelectionGesture = SfListView.TouchGesture.Tap;
			this.SelectionBackgroundColor = DXStyle.Action;
			this.SelectionChanging += OnSelectionChanging;      // Callback is immediate before Changed, allows selection change
			this.SelectionChanged += OnSelectionChanged;        // Callback is after Changed 
		}

		//============================================================================
		// methods

		public double RowHeight {
			get { return this.ItemSize; }
			set { this.ItemSize = value; }
		}

		public SelectMode Mode {
			set { this.SelectionMode = (SfListView.SelectionMode) value; }
		}

		/// <summary>
		/// range counts rows from index: index 5 with range 3 refreshes rows 5 through 7, and the
		/// default range of 1 refreshes only index.
		/// </summary>
		public void Refresh(int index, int range = 1) {
			this.RefreshListViewItem(index, index + (range - 1));
		}

		//============================================================================
		// events

		protected virtual void OnSelectionChanging(Object sender, SfListView.ItemSelectionChangingEventArgs args) { }

		private void OnSelectionChanged(Object sender, SfListView.ItemSelectionChangedEventArgs args) {
			// A change that only removes items has no AddedItems and raises nothing.
			if (args.AddedItems.Count > 0) ItemSelected?.Invoke(args.AddedItems[0]);
		}
	}
}
