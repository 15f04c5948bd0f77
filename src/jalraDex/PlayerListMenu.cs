/*
 * Shows a modal popup with a sorted multi-select player list and Cancel/OK buttons. OK is enabled
 * only while something is selected. The buttons only invoke Selected or Cancelled and do not close
 * the popup, so the caller must hide it. SetItems fills the list and sizes the popup from the
 * list's requested size, so it must run before the popup is shown.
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

namespace jalraDex
{
    public class PlayerListMenu : DXPopup
	{
		private const double FooterHt = 45;
	
		private readonly PlayerList list;
		private readonly DXButton cancelBtn;
		private readonly DXButton okBtn;

		public Action<List<PlayerListItem>> Selected { get; set; }
		public Action Cancelled { get; set; }

		/**********************************************************************/
		#region Public methods
		/**********************************************************************/

		public PlayerListMenu()
		{
			IsModal = true;
			
			DXGridLayout content = new DXGridLayout
			{
				BackgroundColor = DXStyle.Light2,
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = 0
			};
			
			list = new PlayerList(false)
			{
				Mode = PlayerList.ListMode.MultiSelect,
				IsSorted = true,
				ItemChanged = OnItemChanged
			};

			DXGridLayout footer = new DXGridLayout
			{
				BackgroundColor = DXStyle.Light2,
				Margin = new Thickness(5, 7, 0, 0),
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
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Start,
				ButtonWd = 60,
				ButtonHt = 30,
				ButtonTapped = OnOkTapped,
				IsDisabled = true
			};

			footer.AddStarColumn(52);
			footer.AddStarColumn(48);
			footer.Add(cancelBtn, 0, 0);
			footer.Add(okBtn, 1, 0);

			content.AddStarRow();
			content.AddFixedRow(FooterHt);
			content.Add(list, 0, 0);
			content.Add(footer, 0, 1);

			SetContent(content);
		}
		
		public void SetItems(List<PlayerListItem> items)
		{
			list.SetItems(items);
			ViewWidth = list.WidthRequest;
			// The popup height is the list's requested height plus the 45-unit footer row.
			ViewHeight = list.HeightRequest + FooterHt;
		}
		#endregion

		/**********************************************************************/
		#region Event handlers
		/**********************************************************************/

		private void OnItemChanged()
		{
			int count = list.SelectedCount();
			okBtn.IsDisabled = count == 0;		
		}

		private void OnOkTapped()
		{
			List<PlayerListItem> selected = list.GetSelectedItems();
			// Passes the selected list items themselves, not their players, so the caller can add
			// them directly to another PlayerList.
			Selected?.Invoke(selected);
		}

		private void OnCancelTapped()
		{
			Cancelled?.Invoke();
		}
		#endregion
	}
}
