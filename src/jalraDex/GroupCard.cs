/*
 * Wraps one group's metric grid and player grid in a rounded frame and works out the card's
 * height. UpdateLayout picks a column count from the layout type and the drill's group count. It
 * lays out the player grid first, so its height and row count are current. It then rebuilds the
 * card's grid with a fixed row for the metric grid and a star row for the players. GroupColumns
 * reads ViewHt afterwards.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;

using Xamarin.Forms;
using TorvoVik.Utils;

namespace jalraDex
{
    public class GroupCard : DXFrame
    {
        private const double Pad = 5;

        /// <summary>
        /// Valid only after UpdateLayout has run.
        /// </summary>
        public double ViewHt { private set; get; }

        private readonly DXGridLayout cardLayout;

        private readonly GroupMetricGrid groupMetricGrid;
        private readonly PlayerGrid playerGrid;

        private readonly Activity activity;

        public GroupCard(RecordForm parent, Activity activity, Group group)
        {
            this.activity = activity;

            // Setup card layout (header + players)
            BackgroundColor = DXStyle.Dark2;
            Padding = Pad;
            HasBackground = true;
            CornerRadius = 4;
            IsClippedToBounds = true;

            cardLayout = new DXGridLayout
            {
                IsClippedToBounds = true,
                Padding = 0,
                RowSpacing = 0
            };

            this.groupMetricGrid = new GroupMetricGrid(parent, activity, group);
            this.playerGrid = new PlayerGrid(activity, group);

            // The two grids are created here but are placed in cardLayout only by UpdateLayout.
            Content = cardLayout;
        }

        public void UpdateLayout(LayoutType size, MetricsMode mode)
        {
            int columns = CalculateColumns(size);

            playerGrid.UpdateLayout(size, mode, columns);

            // Clearing before re-adding lets repeated layout passes rebuild the rows instead of
            // stacking new ones on old ones.
            cardLayout.Clear();

            groupMetricGrid.UpdateLayout(size, columns);

            double groupMetricViewHt = groupMetricGrid.ViewHt;
            cardLayout.AddFixedRow(groupMetricViewHt);

            double pad = activity.Drill.IsMultiGroup ? 2 : Pad;
            // The two Pads cover the frame's top and bottom padding. Each player row adds 2 in
            // multi-group drills, or 5 otherwise. Example: metric grid 40, players 200,
            // multi-group with 3 rows gives 40 + 200 + 10 + 6 = 256.
            ViewHt = groupMetricViewHt + playerGrid.ViewHt + Pad * 2 + pad * playerGrid.RowCount;

            cardLayout.AddStarRow();
            cardLayout.Add(groupMetricGrid, 0, 0);
            cardLayout.Add(playerGrid, 0, 1);
        }

        private int CalculateColumns(LayoutType size)
        {
            // Stays 0 for group counts outside 1 to 4, or for layout types not listed.
            int columns = 0;

            int groupCount = activity.Drill.GroupCount;

            // More groups share the width, so each gets fewer columns. Three or four groups always
            // get one column, and mobile portrait drops to one column from two groups upward.
            switch ( size )
            {
                case LayoutType.Landscape:
                    switch ( groupCount )
                    {
                        case 1: columns = 4; break;
                        case 2: columns = 3; break;
                        case 3: columns = 1; break;
                        case 4: columns = 1; break;
                    }
                    break;
                case LayoutType.Portrait:
                    switch (groupCount)
                    {
                        case 1: columns = 3; break;
                        case 2: columns = 2; break;
                        case 3: columns = 1; break;
                        case 4: columns = 1; break;
                    }
                    break;
                case LayoutType.MobileLandscape:
                    switch (groupCount)
                    {
                        case 1: columns = 3; break;
                        case 2: columns = 2; break;
                        case 3: columns = 1; break;
                        case 4: columns = 1; break;
                    }
                    break;
                case LayoutType.MobilePortrait:
                    switch (groupCount)
                    {
                        case 1: columns = 2; break;
                        case 2: columns = 1; break;
                        case 3: columns = 1; break;
                        case 4: columns = 1; break;
                    }
                    break;
            }

            return columns;
        }
    }
}
