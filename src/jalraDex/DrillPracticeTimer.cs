/*
 * Shows the practice time left until the event ends, as hours and minutes under a header label.
 * Start fixes the remaining span and the moment it was measured. Each later TimerMinutes message
 * then recomputes the remaining time from the message's timestamp. Once time runs out it stops
 * listening until the next Start.
 */
using System;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillPracticeTimer : DXStackLayout
    {
        private readonly Label headerLbl;
        private readonly Label timerLbl;
        private TimeSpan duration;
        private DateTimeOffset startTime;

        public DrillPracticeTimer()
        {
            Orientation = StackOrientation.Vertical;
            Padding = 0;
            headerLbl = new DXLabel
            {
                Resource = "record.practice", TextColor = TorvoVik.UI.DXStyle.Light1, FontResource = DXLabel.FontType.Roboto,
                Horizontal = LayoutOptions.CenterAndExpand, Margin =  new Thickness(-2,0,0,0)
            };
            timerLbl = new DXLabel { TextColor = TorvoVik.UI.DXStyle.Light2, FontResource = DXLabel.FontType.Digital7Mono, Horizontal = LayoutOptions.CenterAndExpand, Margin = new Thickness(0,(DXDevice.IsAndroid ? -5 : 0), 0,0) };
            Add(headerLbl);
            Add(timerLbl);

            // A message arriving before the first Start computes with a zero duration and the
            // default start time. That gives a negative remainder, so it shows 0:00 and removes
            // this listener; Start subscribes again.
            MessagingCenter.Subscribe<DXTimer, DateTimeOffset>(this, "TimerMinutes", (sender, arg) => {
                UpdateTime(arg);
            });
        }

        /// <summary>
        /// An event that has already ended gives a negative duration, so the first update shows
        /// 0:00 and stops listening.
        /// </summary>
        public void Start(Activity activity)
        {
            var evt = activity.Event;
            // The remaining practice time counts from the current time, not the activity's
            // scheduled start; for example, a 19:00 event end and an 18:40 opening give 0:20.
            duration = evt.EndTime.Subtract(DateTimeOffset.Now);
            startTime = DateTimeOffset.Now;
            // A countdown that ran out for an earlier activity stopped listening, so it listens again.
            MessagingCenter.Unsubscribe<DXTimer, DateTimeOffset>(this, "TimerMinutes");
            MessagingCenter.Subscribe<DXTimer, DateTimeOffset>(this, "TimerMinutes", (sender, arg) => {
                UpdateTime(arg);
            });
            UpdateTime(startTime);
        }

        private void UpdateTime(DateTimeOffset now)
        {
            // Only hours and whole minutes show, so 1 hour 5 minutes 40 seconds reads 1:05. A
            // remainder of exactly zero still passes the check and shows 0:00.
            var diff = now.Subtract(startTime);
            var remain = duration.Subtract(diff);
            // Once the time runs out, it stops listening and shows 0:00.
            if (remain.TotalSeconds < 0)
            {
                MessagingCenter.Unsubscribe<DXTimer, DateTimeOffset>(this, "TimerMinutes");
                timerLbl.Text = "0:00";
            }
            else
            {
                timerLbl.Text = $"{remain.Hours}:{remain.Minutes:D2}";
            }
        }

        /// <summary>
        /// Tablet layouts keep a spacing of 6, a 12 header and a 28 timer; phone layouts shrink all
        /// three.
        /// </summary>
        public override void UpdateLayout(LayoutType type)
        {
            double spacing = 6;
            double ht = 12;
            double timerHt = 28;
            switch (type)
            {
                case LayoutType.MobileLandscape:
                    spacing = 3;
                    ht = 10;
                    timerHt = 20;
                    break;
                case LayoutType.MobilePortrait:
                    spacing = 2;
                    ht = 10;
                    timerHt = 16;
                    break;
            }
            Spacing = spacing;
            headerLbl.FontSize = ht;
            timerLbl.FontSize = timerHt;
        }
    }
}
