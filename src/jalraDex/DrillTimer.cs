/*
 * Shows a countdown for a drill activity, driven by once-per-second "TimerSeconds" messages from
 * DXTimer. Start fixes the duration and the start moment. On each tick, remaining time is the
 * duration minus the wall time elapsed, minus the activity's accumulated paused milliseconds.
 * Pause freezes the display by recording when the pause began, and Resume adds that pause's length
 * to activity.PausedTime, so paused time is stored on the activity. Tapping toggles pause, and
 * UpdateLayout sizes the fonts.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

using MR.Gestures;

namespace jalraDex
{
    public class DrillTimer : DXGridLayout
    {
        private readonly DXLabel headerLbl;
        private readonly DXLabel timerLbl;

        private TimeSpan duration;
        private DateTimeOffset startTime;
        /// <summary>
        /// Set while paused and null otherwise; IsPaused depends only on this.
        /// </summary>
        private DateTimeOffset? pausedTime;
        /// <summary>
        /// Null until Start runs. GetRemainingTime, Restore and Resume read it, so they need Start
        /// first.
        /// </summary>
        private Activity activity;

        public bool IsPaused { get { return pausedTime != null; } }

        public DrillTimer()
        {
            var isIOS = DXDevice.IsIOS;

            // Container layout setup
            Padding = 0;
            ColumnSpacing = 0;

            // Setup header label.
            headerLbl = new DXLabel
            {
                Resource = "record.remain",
                TextColor = DXStyle.Light1,
                FontResource = DXLabel.FontType.Roboto,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Start,
                Margin = DXUtils.Top(isIOS ? -2 : 0)
            };

            // Setup timer label.
            timerLbl = new DXLabel
            {
                TextColor = DXStyle.Light4,
                FontResource = DXLabel.FontType.Digital7Mono,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.StartAndExpand,
                Margin = DXUtils.Top(isIOS ? 0 : -5)
            };

            // Add items to layout.
            AddFixedRow(isIOS ? 12 : 17);
            AddStarRow();
            Add(headerLbl, 0, 0);
            Add(timerLbl, 0, 1);

            // Add pause/resume tap handler.
            this.Tapped += OnTapped;

            // Redraws on each "TimerSeconds" broadcast from DXTimer. The subscription is dropped
            // once time runs out, so later ticks are ignored until the next Start.
            MessagingCenter.Subscribe<DXTimer, DateTimeOffset>(this, "TimerSeconds", (sender, arg) =>
            {
                UpdateTime(arg);
            });
        }

        private TimeSpan GetRemainingTime(DateTimeOffset now)
        {
            // Example: a 10-minute duration, 4 minutes since start and 60000 ms paused give 3
            // minutes elapsed and 7 minutes remaining.
            TimeSpan elapsed = now.Subtract(startTime);

            int? totalPaused = activity.PausedTime;
            if ( totalPaused != null )
            {
                elapsed = elapsed.Subtract(TimeSpan.FromMilliseconds(totalPaused.Value));
            }

            return duration.Subtract(elapsed);
        }

        public void Start(Activity activity)
        {
            this.activity = activity;

            duration = TimeSpan.FromMinutes(activity.Duration);
            // The start moment is never moved for pauses; they are taken off through
            // activity.PausedTime instead.
            startTime = DateTimeOffset.Now;
            pausedTime = null;

            // A clock that ran out for an earlier activity stopped listening, so it listens again.
            MessagingCenter.Unsubscribe<DXTimer, DateTimeOffset>(this, "TimerSeconds");
            // Unsubscribing first leaves a single handler, so each tick redraws once.
            MessagingCenter.Subscribe<DXTimer, DateTimeOffset>(this, "TimerSeconds", (sender, arg) =>
            {
                UpdateTime(arg);
            });

            UpdateColor();
            // Draws the full duration at once instead of waiting for the first tick.
            UpdateTime(startTime);
        }

        public void Restore()
        {
            // Work backwards from the last stat to start tracking again.

            DateTimeOffset startTime = activity.ActualStartTime;
            Stat lastStat = activity.GetLastStat();
            if ( lastStat != null )
            {
                // The time between the activity's actual start and its last recorded stat is taken
                // off the duration; with no stats the duration stays as Start set it. Example: 20
                // minutes with a last stat 6 minutes after the start leaves 14.
                TimeSpan delta = lastStat.Created.Subtract(startTime);
                duration = duration.Subtract(delta);
            }
        }

        public void Pause()
        {
            if ( !IsPaused )
            {
                // Repeated calls while already paused keep the first pause moment.
                pausedTime = DXUtils.Now();
                UpdateColor();
            }
        }

        public void Resume()
        {
            if (IsPaused)
            {
                // Length of this pause in whole milliseconds. A 2.5 s pause adds 2500 to any
                // earlier total, or becomes the total if none was stored.
                int pauseTime = (int)DXUtils.Now().Subtract(pausedTime.Value).TotalMilliseconds;

                int? totalPaused = activity.PausedTime;
                activity.PausedTime = totalPaused == null ? pauseTime : totalPaused + pauseTime;

                pausedTime = null;
                UpdateColor();
            }
        }

        private void UpdateTime(DateTimeOffset now)
        {
            // While paused, the label keeps its last value and ticks are ignored.
            if ( !IsPaused )
            {
                TimeSpan remaining = GetRemainingTime(now);
                // Only a negative remainder stops the clock. A remainder under one second still
                // goes through the formatted branch and shows 0:00.
                if ( remaining.TotalSeconds < 0 )
                {
                    MessagingCenter.Unsubscribe<DXTimer, DateTimeOffset>(this, "TimerSeconds");
                    timerLbl.Text = "0:00";
                }
                else
                {
                    // Shown as whole minutes and seconds, so an hour or more stays in minutes. For
                    // example, 65:30 remaining shows as 65:30.
                    timerLbl.Text = string.Format("{0}:{1:D2}", (int)remaining.TotalMinutes, remaining.Seconds);
                }
            }
        }

        private void UpdateColor()
        {
            // The warning colour marks the paused state.
            timerLbl.TextColor = IsPaused ? DXStyle.Warn : DXStyle.Light4;
        }

        private void OnTapped(object sender, TapEventArgs args)
        {
            // A paused clock can always be resumed. Otherwise it is paused only while time
            // remains, so an expired clock cannot be paused.
            if (IsPaused)
            {
                Resume();
            }
            else if ( GetRemainingTime(DXUtils.Now()).TotalSeconds > 0 )
            {
                Pause();
            }
        }

        public override void UpdateLayout(LayoutType type)
        {
            bool isTablet = DXDevice.IsTablet;
            double rowSpacing = 5;
            double headerSize = isTablet ? 12 : 10;
            double timerSize = 40;

            // Tablet and other layouts keep 40-point digits and row spacing 5. Both mobile layouts
            // use 30-point digits, and mobile portrait also tightens the spacing to 3. The header
            // is 12 points on tablets and 10 elsewhere.
            switch (type)
            {
                case LayoutType.MobileLandscape:
                    timerSize = 30;
                    break;
                case LayoutType.MobilePortrait:
                    rowSpacing = 3;
                    timerSize = 30;
                    break;
            }

            RowSpacing = rowSpacing;
            headerLbl.FontSize = headerSize;
            timerLbl.FontSize = timerSize;
        }
    }
}
