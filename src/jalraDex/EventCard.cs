/*
 * Builds a small card for an event with a status badge. While the event is in progress, the card
 * also has an End button that asks for confirmation. Confirming awaits the event's End and then
 * refreshes the page stack; cancelling releases the sticky button.
 */
using System;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Alert;
using TorvoVik.UI;
using TorvoVik.UI.Control.Badge;

namespace jalraDex
{
    public class EventCard : CardSmall
    {
        /// <summary>
        /// Null unless the event was in progress when the card was built.
        /// </summary>
        private readonly DXButton endBtn;

        private readonly Event evt;

        public EventCard(Event evt, bool readOnly = false) : base(true, readOnly)
        {
            this.evt = evt;

            if (this.evt.IsInProgress)
            {
                // Only admins can end events in a sample season. The button is also disabled when
                // there are no activities or while one is running.
                bool sampleForbidden = evt.Season.IsSample && !Shell.CurrentUser.IsAdmin;
                bool disableEnd = evt.ActivityCount == 0 || evt.IsActivityInProgress() || sampleForbidden;

                endBtn = new DXButton
                {
                    Resource = "alert.end",
                    Type = DXButton.ButtonType.Negative,
                    IsSticky = true,
                    ButtonWd = 80,
                    ButtonTapped = OnEndTapped,
                    IsDisabled = disableEnd
                };

                buttons.Add(endBtn);
            }
        }

        public void UpdateBadge()
        {
            String title = null;
            var color = DXStyle.Dark1;

            // In progress takes precedence over new. If neither holds, the badge text is null and
            // the colour is the dark default.
            if (evt.IsInProgress)
            {
                title = "event.inprogress";
                color = DXStyle.Action;
            }
            else if (evt.IsNew)
            {
                title = "event.new";
                color = DXStyle.Warn;
            }

            Badge = title;
            BadgeColor = color;
        }

        private void OnEndTapped()
        {
            var title = evt.TypeName;
            DXAlert.ShowNegativeCancel("event.end", title, "event.end.msg", title, "alert.end", OnEndConfirmed, OnEndCancelled);
        }

        private async void OnEndConfirmed()
        {
            await evt.End();
            Shell.Instance.PageStack.Refresh();
        }

        private void OnEndCancelled()
        {
            // Pops the sticky End button back up once the alert is dismissed.
            endBtn.Reset(false);
        }
    }
}
