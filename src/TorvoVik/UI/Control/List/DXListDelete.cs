/*
 * A Negative-coloured area holding a single centred delete icon for use in a list row; tapping the
 * icon raises Deleted. The grid fills its slot and has no padding or spacing, so the colour covers
 * the whole area around the icon.
 */
using System;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control.Button;

namespace TorvoVik.UI.Control.List {
        public class DXListDelete : DXGridLayout {

                //============================================================================
                // member data

                public Action Deleted { get; set; }

                public DXListDelete() {
                        this.BackgroundColor = DXStyle.Negative;
                        this.Padding = 0;
                        this.RowSpacing = 0;
                        this.ColumnSpacing = 0;

                        this.Horizontal = Xamarin.Forms.LayoutOptions.Fill;
                        this.Vertical = Xamarin.Forms.LayoutOptions.Fill;

                        // icon x8
                        DXIconButton icon = new DXIconButton {
                                Resource = "delete",
                                IconColor = DXStyle.Light4,
                                Margin = new Xamarin.Forms.Thickness(2, 2, 0, 0),
                                Horizontal = Xamarin.Forms.LayoutOptions.Center,
                                Vertical = Xamarin.Forms.LayoutOptions.Center,
                                HasShadow = false,
                                IsSticky = false,
                                ButtonTapped = OnItemDeleted
                        };
                        this.Add(icon, 0, 0);
                }

                /// <summary>
                /// The icon is wired to this method rather than to Deleted itself, so a handler
                /// assigned after construction is still the one invoked.
                /// </summary>
                private void OnItemDeleted() { Deleted?.Invoke(); }
        }
}
