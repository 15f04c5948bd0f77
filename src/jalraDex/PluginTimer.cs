/*
 * Implements a stopwatch control with a time label, a start/pause button and a stop button, driven
 * by a four-state machine. Elapsed time is the wall-clock time since the start minus all paused
 * time. While the timer runs, it listens for a shared tenths tick message to redraw the label. A
 * global instance broadcasts its state after every change, and each non-global instance of the
 * same group follows it through HandleEvent, so one tap on the group timer drives every player
 * timer.
 */
using System;
using static TorvoVik.UI.DXStyle;
using static TorvoVik.Utils.DXString;
using static TorvoVik.Utils.DXUtils;

using TorvoVik.UI.Control;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginTimer : TorvoVik.UI.Layout.DXGridLayout
    {
        # region Public properties

        /// <summary>
        /// Invoked only on a stop from Running, with milliseconds that exclude paused time.
        /// </summary>
        public Action<long> Stopped { get; set; }
        
        /// <summary>
        /// Write-only; it sets the font size of the time label.
        /// </summary>
        public double TimerSize
        {
            set => timeLbl.FontSize = value;
        }

        # endregion

        # region Private types

        /// <summary>
        /// Cast to and from the byte State of a Stat in the broadcasts, so the member order is part
        /// of the message format between timers.
        /// </summary>
        private enum TimerState
        {
            Reset,
            Running,
            Paused,
            Stopped
        }

        # endregion

        # region Private members

        private readonly TorvoVik.UI.Control.DXLabel timeLbl;
        private readonly TorvoVik.UI.Control.Button.DXIconButton startPauseBtn;
        private readonly TorvoVik.UI.Control.Button.DXIconButton stopBtn;
        
        /// <summary>
        /// Start sets startTime and Pause sets pauseTime. totalPauseTime grows on each Resume and
        /// is cleared on Reset.
        /// </summary>
        private DateTimeOffset startTime;
        private DateTimeOffset pauseTime;
        private TimeSpan totalPauseTime;

        private TimerState timerState;
        /// <summary>
        /// A player timer's copy of the global timer's last state, so a group resume is told from a
        /// group start.
        /// </summary>
        private TimerState groupState;

        /// <summary>
        /// True for the group timer, which sends its state; false for player timers, which listen.
        /// </summary>
        private readonly bool global;
        private readonly Group group;

        # endregion

        # region Constructor

        public PluginTimer(bool global, Group group)
        {
            this.global = global;
            this.group = group;

            Padding = 0.0;
            RowSpacing = 0d;
            ColumnSpacing = 5d;

            // The global timer gets larger buttons and no vertical offset on its label.
            var btnSize = global ? 30d : 27d;

            AddFixedColumn(68d);
            AddFixedColumn(btnSize);
            AddFixedColumn(btnSize);

            timeLbl = new DXLabel
            {
                Margin = Top(global ? 0 : -3),
                Padding = 0.0,
                TextColor = global ? Light4 : Dark2,
                FontResource = TorvoVik.UI.Control.DXLabel.FontType.Oswald,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            
            Add(timeLbl, 0, 0);

            startPauseBtn = new TorvoVik.UI.Control.Button.DXIconButton
            {
                Resource = "start",
                Margin = 0,
                Padding = 0d,
                Size = btnSize,
                Shape = TorvoVik.UI.Control.DXIcon.ShapeType.Circle,
                Color = Positive,
                IconColor = Light4,
                IconScale = 0.7f,
                IconAdjustX = 0d,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.End,
                HasShadow = true,
                ShowTap = true,
                ButtonTapped = OnStartPauseTapped
            };

            Add(startPauseBtn, 1, 0);

            stopBtn = new TorvoVik.UI.Control.Button.DXIconButton
            {
                Resource = "stop",
                Margin = 0,
                Padding = 0d,
                Size = btnSize,
                Shape = TorvoVik.UI.Control.DXIcon.ShapeType.Circle,
                Color = Negative,
                IconColor = Light4,
                IconScale = 0.7f,
                IconAdjustX = 0d,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.End,
                HasShadow = true,
                ShowTap = true,
                ButtonTapped = OnStopTapped
            };

            Add(stopBtn, 2, 0);
            // Reset draws the zero time and sets the button states. On a global timer it also
            // broadcasts the reset state.
            Reset();

            if (!global)
            {
                // Only player timers subscribe, and HandleEvent ignores stats from other groups.
                MessagingCenter.Subscribe<PluginTimer, Stat>(this, "PluginTimeStopwatch", (sender, stat) =>
                {
                    HandleEvent(stat);
                });
            }
        }

        # endregion

        # region Private methods

        /// <summary>
        /// For example, a timer started 60 s ago with 15 s paused in total returns 45000.
        /// </summary>
        private long GetElapsed()
        {
            var now = DateTimeOffset.Now;
            var totalTime = now.Subtract(startTime);
            var adjTime = totalTime.Subtract(totalPauseTime);

            return (long) adjTime.TotalMilliseconds;
        }

        private void UpdateButtons()
        {
            var isRunning = timerState == TimerState.Running;

            startPauseBtn.Resource = isRunning ? "pause" : "start";
            startPauseBtn.Color = isRunning ? Warn : Positive;
            // Start/pause is disabled once stopped, leaving the stop button, which resets. Stop is
            // disabled while at reset.
            startPauseBtn.IsDisabled = timerState == TimerState.Stopped;
            stopBtn.IsDisabled = timerState == TimerState.Reset;
        }

        private void Start()
        {
            timerState = TimerState.Running;
            startTime = DateTimeOffset.Now;

            StartTimer();
            UpdateButtons();
            SendEvent();
        }

        /// <summary>
        /// A stop from Running freezes the label and reports the elapsed time. A stop while paused,
        /// or a second stop, resets to zero when tapped locally, but a group-driven stop (local
        /// false) leaves the timer as it is. The buttons are refreshed and the state is broadcast
        /// in every case.
        /// </summary>
        private void Stop(bool local = true)
        {
            switch (timerState)
            {
                case TimerState.Running:

                    timerState = TimerState.Stopped;
                    StopTimer();
                    // GetElapsed reads the clock again, so the reported value can be a little past
                    // the last tick shown.
                    Stopped?.Invoke(GetElapsed());
                    break;

                case TimerState.Paused:
                case TimerState.Stopped:

                    if (local)
                    {
                        Reset();
                    }
                    break;
            }

            UpdateButtons();
            SendEvent();
        }

        private void Pause()
        {
            // pauseTime marks when the pause began. The label keeps its last value because ticks
            // stop.
            timerState = TimerState.Paused;
            pauseTime = DateTimeOffset.Now;

            StopTimer();
            UpdateButtons();
            SendEvent();
        }

        private void Resume()
        {
            var now = DateTimeOffset.Now;
            var pauseSpan = now.Subtract(pauseTime);

            // Each pause span is added on resume, so several pauses add up; pauses of 5 s and 3 s
            // give 8 s to subtract.
            totalPauseTime = totalPauseTime.Add(pauseSpan);
            timerState = TimerState.Running;
            
            StartTimer();
            UpdateButtons();
            SendEvent();
        }

        private void Reset()
        {
            timerState = TimerState.Reset;

            var now = DateTimeOffset.Now;

            startTime = now;
            pauseTime = now;
            totalPauseTime = TimeSpan.Zero;

            // Here now equals startTime, so the label reads 0:00.0.
            Tick(now);
            UpdateButtons();
            SendEvent();
        }

        private void Tick(DateTimeOffset now)
        {
            var totalTime = now.Subtract(startTime);
            var adjTime = totalTime.Subtract(totalPauseTime);
            var tenths = adjTime.Milliseconds / 100;

            // The label shows minutes, two-digit seconds and tenths; for example, 75340 ms shows
            // as 1:15.3.
            timeLbl.Text = $"{adjTime.Minutes}:{adjTime.Seconds:D2}.{tenths}";
        }

        private void StartTimer()
        {
            // The subscription is keyed on this instance, and StopTimer removes it on Pause and
            // Stop.
            MessagingCenter.Subscribe<TorvoVik.Utils.DXTimer, DateTimeOffset>(this, "TimerTenths", (sender, now) =>
            {
                Tick(now);
            });
        }

        private void StopTimer()
        {
            MessagingCenter.Unsubscribe<TorvoVik.Utils.DXTimer, DateTimeOffset>(this, "TimerTenths");
        }

        private void HandleEvent(Stat stat)
        {
            // Group equality decides which player timers follow a given group timer.
            if (stat.Group.Equals(group))
            {
                switch ((TimerState)stat.State)
                {
                    case TimerState.Running:

                        // Running from the global timer means Start after a reset or a stop (from
                        // zero) and Resume after a pause; a running timer goes on as it is, and one
                        // stopped on its own stays stopped when the group resumes.
                        if (timerState == TimerState.Stopped && groupState != TimerState.Paused)
                        {
                            Reset();
                        }
                        if (timerState == TimerState.Reset)
                        {
                            Start();
                        }
                        else if (timerState == TimerState.Paused)
                        {
                            Resume();
                        }
                        break;
                    case TimerState.Reset:
                        Reset();
                        break;
                    case TimerState.Paused:
                        // Only a running timer pauses: a stopped one keeps its stat, a paused one
                        // its pause start.
                        if (timerState == TimerState.Running)
                        {
                            Pause();
                        }
                        break;
                    case TimerState.Stopped:
                        Stop(false);
                        break;
                }
                // Recorded after acting, so the next message can tell whether the group was paused
                // before it.
                groupState = (TimerState)stat.State;
            }
        }

        private void SendEvent()
        {
            // Player timers never broadcast, so their own state changes cannot loop back to other
            // timers.
            if (global)
            {
                var stat = new Stat
                {
                    Group = group,
                    State = (byte)timerState,
                };

                MessagingCenter.Send(this, "PluginTimeStopwatch", stat);
            }
        }

        private void OnStartPauseTapped()
        {
            // A tap while stopped does nothing, and UpdateButtons disables the button in that
            // state.
            switch (timerState)
            {
                case TimerState.Reset:
                    Start();
                    break;
                case TimerState.Running:
                    Pause();
                    break;
                case TimerState.Paused:
                    Resume();
                    break;
            }
        }

        private void OnStopTapped()
        {
            Stop();
        }

        # endregion
    }
}
