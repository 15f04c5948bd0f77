/*
 * Places one group card per group side by side in equal star columns and reports the height of the
 * tallest card. Start must run before UpdateLayout, which lays out every card and then sets the
 * spacing and safe-area padding.
 */
using System.Collections.Generic;

using TorvoVik.UI;
using TorvoVik.UI.Layout;

using Xamarin.Forms;
using TorvoVik.Utils;

namespace jalraDex
{
    public class GroupColumns : DXGridLayout
    {
        private const double BasePadding = 10;

        public double ViewHt { private set; get; }

        private List<GroupCard> groupCards;

        private readonly RecordForm parent;

        public GroupColumns(RecordForm parent)
        {
            this.parent = parent;

            BackgroundColor = DXStyle.Dark1;

            RowSpacing = 0;
        }

        public void Start(Activity activity)
        {
            int groups = activity.Drill.GroupCount;

            // Replaced on every Start, so cards from an earlier activity are dropped.
            groupCards = new List<GroupCard>(groups);

            ClearAll();

            for ( var i = 0; i < groups; i++ )
            {
                AddStarColumn();

                // Expects activity.Groups to hold at least GroupCount entries.
                Group group = activity.Groups[i];
                GroupCard groupCard = new GroupCard(parent, activity, group);

                groupCards.Add(groupCard);

                // Each card's background view shares the card's cell and is added before it.
                Add(groupCard.Background, i, 0);
                Add(groupCard, i, 0);
            }
        }

        public void UpdateLayout(LayoutType size, MetricsMode mode)
        {
            double maxHt = 0;

            foreach (GroupCard groupCard in groupCards)
            {
                groupCard.UpdateLayout(size, mode);

                double viewHt = groupCard.ViewHt;
                if ( viewHt > maxHt )
                {
                    maxHt = viewHt;
                }
            }

            ColumnSpacing = BasePadding;
            Padding = DXUtils.AddPadding(BasePadding, DXDevice.SafeAreaLRB());

            // Example: a tallest card of 256 with 10 top and 30 bottom padding gives 296.
            ViewHt = maxHt + (Padding.Top + Padding.Bottom);
        }
    }
}
