/*
 * Shows a popup with a single scrolling column of colour swatches and reports the picked colour as
 * a packed uint. The constructor copies the default palette and builds one fixed-height button row
 * per colour inside a grid, a scroll view and a bordered content frame. It wraps them in one popup
 * that is created once and reused by every Show. Tapping a swatch raises Selected and hides the
 * popup. Setting SelectedValue instead moves a check icon onto the matching row and scrolls it
 * into view without raising Selected. The popup's close callback raises Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    public class DXColorSelector
    {
        private static readonly Color BorderColor = DXStyle.Dark1;
        private static readonly List<Color> DefaultPalette = new List<Color>()
        {
            DXStyle.Negative, Color.FromHex("CA268C"), Color.FromHex("8E24AA"), Color.FromHex("6A1B9A"),
            Color.FromHex("673AB7"), Color.FromHex("3F51B5"), Color.FromHex("5A66BD"), DXStyle.Action,
            Color.FromHex("39BFD8"), DXStyle.Positive, Color.FromHex("009688"), Color.FromHex("4CAF50"),
            Color.FromHex("8BC34A"), Color.FromHex("CDDC39"), Color.FromHex("FFEB3B"), Color.FromHex("FFC107"),
            Color.FromHex("FF9800"), Color.FromHex("FF5722"), Color.FromHex("795548"), Color.FromHex("9E9E9E"),
            Color.FromHex("7C8590"), Color.FromHex("000000")
        };
        /// <summary>
        /// Visible height of the list in rows, so part of the next row shows. Content height =
        /// 6.5*50 + 5.5*2 + 2*5 = 346; width = 200 + 2*5 = 210.
        /// </summary>
        private const double ScrollRows = 6.5;
        private const double RowHt = 50;
        private const double ColumnWd = 200;
        private const double OuterBorder = 5;
        private const double InnerBorder = 2;

        public Action<uint> Selected { get; set; }
        public Action Closed { get; set; }

        private readonly DXPopup popup;
        private readonly DXScroll scroll;
        private readonly DXGridLayout layout;
        private readonly List<Color> palette;
        /// <summary>
        /// Palette index of the checked colour. It starts at 0, so SelectedValue reports the first
        /// palette colour until a palette colour is selected.
        /// </summary>
        private int selectedIndex;
        private readonly DXIcon selectedIcon;
        public uint? SelectedValue
        {
            get => DXUtils.ColorToUint(palette[selectedIndex]);
            set => Select(value);
        }

        public DXColorSelector()
        {
            palette = new List<Color>(DefaultPalette);
            selectedIndex = 0;

            var content = new DXContent
            {
                BackgroundColor = BorderColor,
                Padding = OuterBorder,
                WidthRequest = ColumnWd + 2 * OuterBorder,
                HeightRequest = ScrollRows * RowHt + (ScrollRows - 1) * InnerBorder + 2 * OuterBorder
            };
            scroll = new DXScroll
            {
                Orientation = ScrollOrientation.Vertical,
                BackgroundColor = BorderColor,
                Padding = 0
            };
            layout = new DXGridLayout()
            {
                BackgroundColor = BorderColor,
                Padding = 0,
                RowSpacing = InnerBorder,
                ColumnSpacing = 0
            };

            // One shared check icon that Select moves by removing it and adding it again in the
            // chosen colour's grid cell.
            selectedIcon = new DXIcon
            {
                Resource = "check",
                IconColor = DXStyle.Light4,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center
            };
            layout.AddFixedColumn(ColumnWd);
            // Row i of the grid holds palette[i], so a palette index is also a grid row, which
            // Select and AddWhite rely on.
            for (int i = 0; i < palette.Count; i++)
            {
                var btn = CreateColor(palette[i]);
                layout.AddFixedRow(RowHt);
                layout.Add(btn, 0, i);
            }

            scroll.Content = layout;
            content.Content = scroll;
            popup = new DXPopup(content)
            {
                PopupClosed = OnPopupClosed
            };
        }

        /// <summary>
        /// Every swatch shares OnColorSelected, which reads the colour back from the tapped
        /// button's CustomColor.
        /// </summary>
        private DXButton CreateColor(Color color)
        {
            return new DXButton
            {
                CustomColor = color,
                Type = DXButton.ButtonType.Custom,
                ButtonWd = ColumnWd,
                ButtonHt = RowHt,
                HasShadow = false,
                ShowTap = true,
                IsSticky = false,
                CustomTapped = OnColorSelected
            };
        }

        public void AddWhite()
        {
            // The count check against the default palette means repeated calls append the white
            // row only once.
            if (palette.Count == DefaultPalette.Count)
            {
                var white = DXStyle.Light4;
                palette.Add(white);
                var btn = CreateColor(white);
                layout.AddFixedRow(RowHt);
                // RowCount - 1 is the row just added, which matches the new colour's palette
                // index.
                layout.Add(btn, 0, layout.RowCount - 1);
            }
        }

        public void Show(View view)
        {
            popup.ShowFromView(view);
        }

        /// <summary>
        /// A colour not in the palette leaves the selection as it was.
        /// </summary>
        private void Select(uint? color)
        {
            if (GetIndex(color) != -1)
            {
                layout.Remove(selectedIcon);
                selectedIndex = GetIndex(color);
                // The white swatch gets a dark check mark; every other colour gets a light one.
                selectedIcon.IconColor = color == DXUtils.ColorToUint(DXStyle.Light4) ? DXStyle.Dark1 : DXStyle.Light4;
                layout.Add(selectedIcon, 0, selectedIndex);

                // Chooses the top visible row so the selection sits two rows from the top, clamped
                // near both ends. With 22 colours: index 1 gives row 0; index 10 gives row 8 and
                // scrollY 8 * 52 = 416; index 20 is past 22 - 4 = 18, so it gives row 22 - 5.5 =
                // 16.5 and scrollY 858.
                double row;
                if (selectedIndex < 2)
                {
                    row = 0;
                }
                else if (selectedIndex > palette.Count - 4)
                {
                    row = palette.Count - (ScrollRows - 1);
                }
                else
                {
                    row = selectedIndex - 2;
                }

                var scrollY = row * (RowHt + layout.RowSpacing);
                scroll.ScrollToY(scrollY, true);
            }
        }

        private int GetIndex(uint? color)
        {
            if (color != null)
            {
                for (int i = 0; i < palette.Count; i++)
                {
                    // The first match wins, so a colour listed twice maps to its earlier row.
                    if (color == DXUtils.ColorToUint(palette[i])) return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reports the tapped colour and hides the popup; it leaves the check icon and
        /// selectedIndex unchanged.
        /// </summary>
        private void OnColorSelected(DXButton button)
        {
            var color = DXUtils.ColorToUint(button.CustomColor);
            Selected?.Invoke(color);
            popup.Hide();
        }

        private void OnPopupClosed()
        {
            Closed?.Invoke();
        }
    }
}
