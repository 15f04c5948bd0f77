/*
 * Modal popup that lists menu items and reports either a pick through ItemSelected or a close
 * through Cancelled. SetItems supplies the content: it styles every item, builds a new
 * single-selection list view with optional sorting and grouping, and sets that view as the popup
 * content. A pick raises ItemSelected after the tap delay and then hides the popup.
 */
using System;
using System.Collections.Generic;
using TorvoVik.Data;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using Syncfusion.DataSource;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.List
{
    public class DXListMenu : DXPopup
    {
        private DXListView listView;
        public Action<DXListItem> ItemSelected { get; set; }
        public Action Cancelled { get; set; }
        public string Icon { get; set; }
        public bool HasIcon => (Icon != null);

        /// <summary>
        /// ListPadding and RowHeight apply only to the current list view. Before SetItems they do
        /// nothing, and SetItems builds a new view, so they must be set after it.
        /// </summary>
        public Thickness ListPadding
        {
            set
            {
                if (listView != null)
                {
                    listView.Padding = value;
                }
            }
        }
        public double RowHeight
        {
            set
            {
                if (listView != null)
                {
                    listView.RowHeight = value;
                }
            }
        }

        public DXListMenu() : base(null, null)
        {
            IsModal = true;
        }

        public DXListMenu(string header) : base(header, null)
        {
            IsModal = true;
        }

        public void SetItems(List<DXListMenuItem> items, bool sorted=false, bool grouped=false)
        {
            Padding = 0;
            var padding = new Thickness(5, 0);
            var font = DXLabel.GetFontFamily(DXLabel.FontType.Roboto);
            foreach (var item in items)
            {
                item.Padding = padding;
                item.Color = DXStyle.Light4;
                item.TextColor = DXStyle.Dark1;
                item.Font = font;
                item.FontSize = 20.0;
            }

            listView = new DXListView
            {
                Padding = 0,
                Mode = DXListView.SelectMode.Single,
                ItemSpacing = 1,
                ItemsSource = items,
                ItemSelected = OnItemSelected,
            };

            // These lambdas read Icon each time a row is created, not when SetItems runs.
            listView.ItemTemplate = new DataTemplate(() => HasIcon ? new DXListImageTemplate(Icon, false) : new DXListTemplate(false));
            listView.SelectedItemTemplate = new DataTemplate(() => HasIcon ? new DXListImageTemplate(Icon, true) : new DXListTemplate(true));

            if (sorted)
            {
                // Grouped lists sort by Alpha, the same property they group by; other lists sort
                // by Value.
                listView.DataSource.SortDescriptors.Add(new SortDescriptor()
                {
                    PropertyName = grouped ? "Alpha" : "Value",
                    Direction = ListSortDirection.Ascending
                });
            }

            if (grouped)
            {
                listView.IsStickyGroupHeader = false;
                listView.DataSource.GroupDescriptors.Add(new GroupDescriptor()
                {
                    PropertyName = "Alpha"
                });
            }

            SetContent(listView);
        }

        private void OnItemSelected(object item)
        {
            Device.StartTimer(DXButton.TapDelay, () =>
            {
                // The as cast passes null for anything that is not a DXListItem.
                ItemSelected?.Invoke(item as DXListItem);
                Hide();
                return false;
            });
        }

        /// <summary>
        /// Raises Cancelled whenever the popup reports that it closed.
        /// </summary>
        protected override void OnClosed(object sender, EventArgs args)
        {
            Cancelled?.Invoke();
        }
    }
}
