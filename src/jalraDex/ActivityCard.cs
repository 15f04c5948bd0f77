/*
 * A small card for one activity that shows a status badge and, unless the activity has ended, a
 * sticky record button. Tapping record starts the global spinner and then hands the card to the
 * RecordTapped callback, which the owning page assigns.
 */
using System;
using TorvoVik.Data.Model;
using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using Xamarin.Forms;

namespace jalraDex
{
    public class ActivityCard : CardSmall
    {
        private readonly DXButton recordBtn;
        private readonly Activity activity;
        public Action<DXCard> RecordTapped { get; set; }

        public ActivityCard(Activity activity, bool readOnly = false) : base(true, readOnly)
        {
            this.activity = activity;
            // Ended activities get no button, so recordBtn stays null for them. For the others,
            // the label reads start for a new activity and resume otherwise.
            if (!activity.IsEnded)
            {
                recordBtn = new DXButton
                                {
                                    Resource = activity.IsNew ? "record.start" : "record.resume", Type = DXButton.ButtonType.Positive,
                                    IsSticky = true, ButtonWd = 80, ButtonTapped = OnRecordTapped,
                                };
                buttons.Add(recordBtn);
            }
        }

        /// <summary>
        /// A new activity gets the warning-colored new badge and one in progress the action-colored
        /// badge. Any other state clears the badge and falls back to Dark1.
        /// </summary>
        public void UpdateBadge()
        {
            string badge = null;
            Color color = DXStyle.Dark1;
            if (activity.IsNew)
            {
                badge = "activity.new";
                color = DXStyle.Warn;
            }
            else if (activity.IsInProgress)
            {
                badge = "activity.inprogress";
                color = DXStyle.Action;
            }
            Badge = badge;
            BadgeColor = color;
        }

        private void OnRecordTapped()
        {
            DXSpinner.Instance.Start(true);
            RecordTapped?.Invoke(this);
        }
    }
}
