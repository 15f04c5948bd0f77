/*
 * Stacks a player header above the player's metric list, and shows the list only in Card mode; in
 * Popup mode the header opens the list instead. UpdateLayout lays out the header, rebuilds the
 * grid and sets ViewHt for the group card.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;

namespace jalraDex
{
    public class PlayerCard : DXGridLayout
    {
        public double ViewHt { private set; get; }

        private readonly PlayerHeader header;
        private readonly MetricList metricList;

        private readonly Activity activity;

        public PlayerCard(Activity activity, Group group, Player player)
        {
            this.activity = activity;

            Padding = 0;
            RowSpacing = 1;
            ColumnSpacing = 0;
            BackgroundColor = DXStyle.Light1;

            metricList = new MetricList(activity, group, player);
            // The same metric list is handed to the header, which shows it in its popup.
            header = new PlayerHeader(player, metricList);
        }

        public void UpdateLayout(LayoutType size, MetricsMode mode)
        {
            header.UpdateLayout(size, mode);

            ClearAll();

            AddStarColumn();

            double headerViewHt = header.ViewHt;
            double metricViewHt = 0;

            AddFixedRow(headerViewHt);

            bool showCard = mode == MetricsMode.Card;
            if ( showCard )
            {
                metricViewHt = metricList.ViewHt;
                AddFixedRow(metricViewHt);
            }

            Add(header, 0, 0);
            if ( showCard )
            {
                Add(metricList, 0, 1);
            }

            // Amount taken off the height: 5 for single-group drills, 0 for multi-group cards and
            // 2 for multi-group popup mode. Example: header 48, list 152, single group in card
            // mode gives 48 + 152 - 5 = 195.
            double pad = activity.Drill.IsMultiGroup ? (showCard ? 0 : 2) : 5;

            ViewHt = headerViewHt + (showCard ? metricViewHt : 0) - pad;
        }
    }
}
