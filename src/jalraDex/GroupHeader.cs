/*
 * Shows a group's name with a button that lets the user reassign players to the group. Tapping
 * pauses the parent form and opens a GroupSelector filled with all players, the group's current
 * players and the other players. Selecting saves the new roster, updates the activity's groups and
 * broadcasts "Group.Changed" with the group. Both selecting and cancelling end in OnDone, which
 * resumes the form and releases the sticky button.
 */
using System;

using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;


namespace jalraDex
{
    public class GroupHeader : DXGridLayout
    {
        /// <summary>
        /// Sets the header height, the width of the button column and the size of the group button.
        /// </summary>
        public const double ViewHt = 25;

        private readonly DXLabel titleLbl;
        private readonly DXIconButton groupBtn;

        private readonly RecordForm parent;
        private readonly Activity activity;
        private readonly Group group;

        public GroupHeader(RecordForm parent, Activity activity, Group group)
        {

            this.parent = parent;
            this.activity = activity;
            this.group = group;

            var isIOS = DXDevice.IsIOS;

            BackgroundColor = DXStyle.Dark2;
            Horizontal = LayoutOptions.FillAndExpand;
            Vertical = LayoutOptions.FillAndExpand;

            Padding = new Thickness(5, 0);
            ColumnSpacing = 0;

            titleLbl = new DXLabel
            {
                Text = group.Name,
                TextColor = DXStyle.Light2,
                FontResource = DXLabel.FontType.RobotoBold,
                Margin = DXUtils.Top(isIOS ? -2 : -4),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Start
            };

            AddStarColumn();
            Add(titleLbl, 0, 0);

            groupBtn = new DXIconButton
            {
                Resource = "group",
                IconColor = DXStyle.Light2,
                Size = ViewHt,
                IsSticky = true,
                Margin = DXUtils.Top(-3),
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Start,
                ButtonTapped = OnGroupTapped
            };

            AddFixedColumn(ViewHt);
            Add(groupBtn, 1, 0);
        }

        private void OnGroupTapped()
        {
            // The form stays paused until OnDone runs.
            parent.Pause();

            var allPlayers = activity.GetPlayers(true);
            var groupPlayers = group.Players;
            var otherPlayers = activity.GetOtherPlayers(group);

            GroupSelector groupSelector = new GroupSelector
            {
                Title = group.Name,

                Selected = OnSelected,
                Cancelled = OnCancelled
            };

            groupSelector.SetPlayers(allPlayers, groupPlayers, otherPlayers);
            groupSelector.ShowFromView(groupBtn);
        }

        private async void OnSelected(System.Collections.Generic.List<Player> players)
        {
            group.SetPlayers(players);

            // The broadcast waits for the groups update, so listeners see the saved state.
            await activity.UpdateGroups();

            MessagingCenter.Send(this, "Group.Changed", group);

            OnDone();
        }

        private void OnCancelled()
        {
            OnDone();
        }

        private void OnDone()
        {
            parent.Resume();
            groupBtn.Reset();
        }

        public override void UpdateLayout(LayoutType size)
        {
            // 17 points by default, 14 in portrait and mobile landscape.
            titleLbl.FontSize = 17;

            switch ( size )
            {
                case LayoutType.Portrait:
                case LayoutType.MobileLandscape:
                    titleLbl.FontSize = 14;
                    break;
            }
        }
    }
}
