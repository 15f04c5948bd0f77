/*
 * Shows one group's player cards for an activity in a vertical scrolling grid with a given number
 * of columns. The constructor builds the cards and subscribes to group changes, but cards are only
 * placed when UpdateLayout runs, which sizes them, works out the rows and fixes the view height.
 * When the matching group changes, the cards are rebuilt and the record form is asked to update
 * its layout.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Checkbox;
using TorvoVik.UI.Control.List;
using TorvoVik.UI.Layout;

namespace jalraDex 
{
    public class PlayerGrid : DXScroll
    {
        private const double PadNarrow = 2;
        private const double PadWide = 5;

        private readonly DXGridLayout grid;
        private readonly List<PlayerCard> playerCards;
        private readonly double spacing;
        private readonly double topPadding;
        private readonly Activity activity;
        private readonly Group group; 

        public double ViewHt { get; private set; }

        public int RowCount { get; private set; }

        public PlayerGrid(Activity activity, Group group) 
        {
            this.activity = activity;
            this.group = group;

			Orientation = ScrollOrientation.Vertical;
			Padding = 0;

            var isMultiGroup = activity.Drill.IsMultiGroup;
            // Multi-group drills use 2 for both the top gap and the spacing; other drills use 5.
            topPadding = isMultiGroup ? PadNarrow : PadWide;
            spacing = isMultiGroup ? PadNarrow : PadWide;

			grid = new DXGridLayout
			{
                BackgroundColor = DXStyle.Dark2,
				RowSpacing = spacing,
				ColumnSpacing = spacing,
				Padding = new Thickness(0, topPadding, 0, 0)
			};

            Content = grid;

			playerCards = new List<PlayerCard>();
			UpdatePlayers();

			MessagingCenter.Subscribe<GroupHeader, Group>(this, "Group.Changed", OnGroupChanged);
        }

		private void UpdatePlayers()
        {
			playerCards.Clear();

			foreach (var player in group.Players)
			{
				playerCards.Add(new PlayerCard(activity, group, player));
			}
        }

        // ---------- events ----------------

		private void OnGroupChanged(object sender, Group target) 
		{
            // Only the grid showing that same group rebuilds; the rest ignore the message.
            if (target.Equals(group))
            {
				UpdatePlayers();
				Shell.Instance.RecordForm.UpdateLayout();
			}
		}

        // ---------- UI ----------------

        public void UpdateLayout(LayoutType size, MetricsMode mode, int columnCount) 
        {
            var playerCount = group.Players.Count;
			// With no players or no cards nothing is redone, and the previous grid stays as it
			// was.
			if (playerCount > 0 && playerCards.Count > 0)
			{
				foreach (var card in playerCards)
				{
                    card.UpdateLayout(size, mode);
				}

                var rows = playerCount / columnCount;
                // Rows round up: 7 players in 3 columns give 2 full rows plus 1 for the leftover
                // player, so 3.
                RowCount = playerCount % columnCount == 0 ? rows : rows + 1;

                var playerHt = playerCards[0].ViewHt;
                // All rows use the first card's height; for 3 rows, 100-high cards and spacing 5
                // this is 5 + 300 + 10 = 315.
                ViewHt = topPadding + (playerHt * RowCount) + (spacing * (RowCount - 1));
                HeightRequest = ViewHt;

				grid.ClearAll();

				for (var col = 0; col < columnCount; col++) 
                {
                    grid.AddStarColumn();
                }

				for (var row = 0; row < RowCount; row++)
				{
                    grid.AddFixedRow(playerHt + spacing);
				}

                for (var row = 0; row < RowCount; row++) 
                {
                    for (var col = 0; col < columnCount; col++) 
                    {
                        var index = (row * columnCount) + col;
                        // The last row may be partly full; cells past the final card stay empty.
                        if (index < playerCards.Count) 
                        {
							grid.Add(playerCards[index], col, row);
                        }
					}
				}
			}
        }
    }
}
