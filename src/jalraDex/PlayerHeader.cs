/*
 * Shows a player's photo and first and last names. Depending on mode, it adds either a number
 * badge or a plus button that opens the player's metric list in a popup. UpdateLayout rebuilds the
 * grid each time: two star rows, with the image spanning both in a fixed column. LayoutCard or
 * LayoutPopup then adds the name column and any trailing columns. In popup mode, recording a stat
 * dismisses the popup, and closing the popup releases the plus button.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PlayerHeader : DXGridLayout
    {
        /// <summary>
        /// Header height, also used as the image column width and the image size.
        /// </summary>
        public readonly double ViewHt = 48;

        private readonly DXImageArea imageArea;

        private readonly DXLabel firstLbl;
        private readonly DXLabel lastLbl;
        private readonly DXNumberBadge number;
        /// <summary>
        /// Created by InitPopup, so it exists only after a popup-mode layout.
        /// </summary>
        private DXIconButton popupBtn;

        private DXPopup popup;

        private readonly Player player;
        private readonly MetricList metricList;

        public PlayerHeader(Player player, MetricList metricList)
        {
            this.player = player;
            this.metricList = metricList;

            RowSpacing = 2;

            BackgroundColor = DXStyle.Light1;

            imageArea = new DXImageArea
            {
                IconColor = DXStyle.Light4,
                IconScale = 1.2,
                IconAdjust = new Size(0, 2),
                DefaultIcon = "player",
                Color = player.Color,
            };
            imageArea.SetImage(player.ImageUrl);
            imageArea.SetSize(ViewHt, ViewHt, 0.7);

            firstLbl = new DXLabel
            {
                Text = player.FirstName,
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Vertical = LayoutOptions.End
            };

            lastLbl = new DXLabel
            {
                Text = player.LastName,
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                LineBreakMode = LineBreakMode.TailTruncation,
                Vertical = LayoutOptions.Start
            };

            // The badge exists only when the player has a number, and both layouts check HasNumber
            // again before using it.
            if ( player.HasNumber )
            {
                number = new DXNumberBadge
                {
                    Text = player.Number,
                    TextColor = DXStyle.Light4,
                    Color = player.Color,
                    Horizontal = LayoutOptions.Center,
                    Vertical = LayoutOptions.Center
                };
            }
        }

        public void UpdateLayout(LayoutType size, MetricsMode mode)
        {
            // Clearing first lets a switch between card and popup mode rebuild the grid from
            // scratch.
            ClearAll();

            AddStarRow();
            AddStarRow();

            AddFixedColumn(ViewHt);
            // The image spans both rows of column 0, beside the two name rows.
            Add(imageArea, 0, 0, 1, 2);

            if ( mode == MetricsMode.Popup )
            {
                LayoutPopup(size);
            }
            else
            {
                LayoutCard(size);
            }
        }

        private void LayoutCard(LayoutType size)
        {
            var isIOS = DXDevice.IsIOS;

            int columnSpacing = 5;
            double firstSize = 16;
            double lastSize = 16;
            double numberSize = 30;
            double numberFont = 15;

            // Mobile portrait shrinks the names to 13 points and the badge to 24 with 13-point
            // text. Other layouts keep 16-point names and a 30 badge with 15-point text.
            switch ( size )
            {
                case LayoutType.MobilePortrait:
                    firstSize = 13;
                    lastSize = 13;
                    numberSize = 24;
                    numberFont = 13;
                    break;
            }

            ColumnSpacing = columnSpacing;
            // The right padding equals the column spacing, 5.
            Padding = new Thickness(0, 0, columnSpacing, 0);

            firstLbl.FontSize = firstSize;
            lastLbl.FontSize = lastSize;

            AddStarColumn();

            Add(firstLbl, 1, 0);
            Add(lastLbl, 1, 1);

            if ( player.HasNumber )
            {
                number.Size = numberSize;
                number.FontSize = numberFont;
                number.AdjustY = isIOS ? 0 : -2;
                // Init runs after the size and font are set.
                number.Init();

                // The badge column matches the badge size, and the badge spans both rows.
                AddFixedColumn(numberSize);
                Add(number, 2, 0, 1, 2);
            }
        }

        private void LayoutPopup(LayoutType size)
        {
            int columnSpacing = 10;
            double firstSize = 16;
            double lastSize = 16;
            // numberSize stays 0 in this method, so hasNumber below is false and the plus button
            // goes in column 2.
            double numberSize = 0;
            double numberFont = 16;
            double popupSize = 35;

            switch ( size )
            {
                // Mobile portrait narrows the spacing to 5, shrinks the names to 14 points and
                // enlarges the button to 38.
                case LayoutType.MobilePortrait:
                    columnSpacing = 5;
                    firstSize = 14;
                    lastSize = 14;
                    popupSize = 38;
                    break;
            }

            // Each popup-mode layout builds a new button and a new popup using this pass's size.
            InitPopup(popupSize);

            ColumnSpacing = columnSpacing;
            Padding = new Thickness(0, 0, 5, 0);

            firstLbl.FontSize = firstSize;
            lastLbl.FontSize = lastSize;

            AddStarColumn();

            Add(firstLbl, 1, 0);
            Add(lastLbl, 1, 1);

            bool hasNumber = player.HasNumber && numberSize > 0;

            if (hasNumber)
            {
                number.Size = numberSize;
                number.FontSize = numberFont;

                AddFixedColumn(numberSize + 10);
                Add(number, 2, 0, 1, 2);
            }

            AddFixedColumn(popupSize);
            // Column 3 when a badge sits before the button, otherwise column 2.
            Add(popupBtn, hasNumber ? 3 : 2, 0, 1, 2);
        }

        private void InitPopup(double size)
        {
            popupBtn = new DXIconButton
            {
                Resource = "plus",
                Margin = new Thickness(0, 5, 0, 0),
                Size = size,
                Shape = DXIcon.ShapeType.Circle,
                Color = DXStyle.Positive,
                IconColor = DXStyle.Light4,
                IconScale = 0.8f,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                HasShadow = true,
                IsSticky = true,
                ButtonTapped = OnPopupTapped
            };

            // Inside the popup, the list is given 30 more than its content height.
            metricList.HeightRequest = metricList.ViewHt + 30;
            // Recording a stat closes the popup through OnMetricRecorded.
            metricList.MetricRecorded = OnMetricRecorded;

            double safeTop = DXDevice.SafeArea().Top;

            // The popup's title is the player's full name, its content is the metric list and its
            // width is 200.
            popup = new DXPopup(player.FullName, metricList)
            {
                Padding = 0,
                ViewWidth = 200,
                PopupClosed = OnPopupClosed
            };
        }

        private void OnPopupTapped()
        {
            popup.ShowFromView(popupBtn);
        }

        private void OnPopupClosed()
        {
            // Pops the sticky plus button back up once the popup closes.
            popupBtn.Reset();
        }

        private void OnMetricRecorded()
        {
            popup.Dismiss();
        }
    }
}
