/*
 * A Xamarin.Forms view that describes video playback through bindable properties and events;
 * playing the video itself is left to whatever handles its events and DXVideoController members.
 * Play, Pause and Stop only raise events. The controller side writes Duration and Status through
 * private property keys, while Position can be set publicly. TimeToEnd is recomputed whenever
 * Position or Duration changes. While the view has a parent, a 100 ms timer raises Updated and
 * watches Status, so Loaded fires when playback first reaches Playing after construction or Stop.
 */
using System;
using TorvoVik.Video.Source;
using Xamarin.Forms;

namespace TorvoVik.Video
{
    public class DXVideoPlayer : View, DXVideoController
    {
        /// <summary>
        /// These are plain delegates, not events, so assigning one replaces the previous handler.
        /// </summary>
        public Action Loaded { get; set; }
        public Action Ended { get; set; }

        public event EventHandler Updated;
        public event EventHandler Played;
        public event EventHandler Paused;
        public event EventHandler Stopped;

        /// <summary>
        /// Write-only shorthand for HorizontalOptions; Vertical below does the same for
        /// VerticalOptions.
        /// </summary>
        public LayoutOptions Horizontal
        {
            set { HorizontalOptions = value; }
        }

        public LayoutOptions Vertical
        {
            set { VerticalOptions = value; }
        }

        public DXVideoSource Source
        {
            get => (DXVideoSource) GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create("Source", typeof(DXVideoSource), typeof(DXVideoPlayer), default(DXVideoSource));

        public bool ShowControls
        {
            get => (bool) GetValue(ShowControlsProperty);
            set => SetValue(ShowControlsProperty, value);
        }

        public static readonly BindableProperty ShowControlsProperty =
            BindableProperty.Create("ShowControls", typeof(bool), typeof(DXVideoPlayer), true);

        public bool AutoPlay
        {
            get => (bool) GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create("AutoPlay", typeof(bool), typeof(DXVideoPlayer), true);

        public TimeSpan Position
        {
            get => (TimeSpan) GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Changing Position recalculates TimeToEnd.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create("Position", typeof(TimeSpan), typeof(DXVideoPlayer), new TimeSpan(),
                propertyChanged: (bindable, oldValue, newValue) => ((DXVideoPlayer) bindable).SetTimeToEnd());

        public float Speed
        {
            get => (float) GetValue(SpeedProperty);
            set => SetValue(SpeedProperty, value);
        }

        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create("Speed", typeof(float), typeof(DXVideoPlayer), null);

        public bool Muted
        {
            get => (bool) GetValue(MutedProperty);
            set => SetValue(MutedProperty, value);
        }

        public static readonly BindableProperty MutedProperty =
            BindableProperty.Create("Muted", typeof(bool), typeof(DXVideoPlayer), null);

        /// <summary>
        /// Read-only for the public; only code using the DXVideoController interface can set it,
        /// through DurationPropertyKey.
        /// </summary>
        public TimeSpan Duration => (TimeSpan) GetValue(DurationProperty);

        TimeSpan DXVideoController.Duration
        {
            get => Duration;
            set => SetValue(DurationPropertyKey, value);
        }

        static readonly BindablePropertyKey DurationPropertyKey = BindableProperty.CreateReadOnly("Duration",
            typeof(TimeSpan), typeof(DXVideoPlayer), new TimeSpan(),
            propertyChanged: (bindable, oldValue, newValue) => ((DXVideoPlayer) bindable).SetTimeToEnd());

        public static readonly BindableProperty DurationProperty = DurationPropertyKey.BindableProperty;

        /// <summary>
        /// Read-only for the public; written only through the DXVideoController interface with
        /// StatusPropertyKey.
        /// </summary>
        public DXVideoStatus Status => (DXVideoStatus) GetValue(StatusProperty);

        DXVideoStatus DXVideoController.Status
        {
            get => Status;
            set => SetValue(StatusPropertyKey, value);
        }

        /// <summary>
        /// A new player starts as NotReady, so IsLoading is true until the controller reports
        /// another status.
        /// </summary>
        static readonly BindablePropertyKey StatusPropertyKey = BindableProperty.CreateReadOnly("Status",
            typeof(DXVideoStatus), typeof(DXVideoPlayer), DXVideoStatus.NotReady);

        public static readonly BindableProperty StatusProperty = StatusPropertyKey.BindableProperty;

        public bool IsLoading => Status == DXVideoStatus.NotReady;

        public bool IsPlaying => Status == DXVideoStatus.Playing;

        /// <summary>
        /// True at construction and after Stop, and cleared once Playing is seen; this flag
        /// controls when Loaded fires.
        /// </summary>
        public bool IsStopped { get; private set; }

        /// <summary>
        /// Set while a timer is running, so being given a new parent does not start a second timer.
        /// </summary>
        bool isUpdating;

        public TimeSpan TimeToEnd
        {
            get => (TimeSpan) GetValue(TimeToEndProperty);
            private set => SetValue(TimeToEndPropertyKey, value);
        }

        static readonly BindablePropertyKey TimeToEndPropertyKey = BindableProperty.CreateReadOnly("TimeToEnd",
            typeof(TimeSpan), typeof(DXVideoPlayer), new TimeSpan());

        public static readonly BindableProperty TimeToEndProperty = TimeToEndPropertyKey.BindableProperty;

        public DXVideoPlayer()
        {
            BackgroundColor = Color.Black;
            IsStopped = true;
        }

        // The updates run while the player is placed in a layout: removed, it stops them, and placed
        // again, it starts them again.
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null || isUpdating)
                return;

            isUpdating = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Updated?.Invoke(this, EventArgs.Empty);
                OnUpdated();
                // Stops the timer once the view has no parent and clears isUpdating, so the next
                // OnParentSet starts a fresh timer.
                return isUpdating = Parent != null;
            });
        }

        public void Play()
        {
            Played?.Invoke(this, EventArgs.Empty);
        }

        public void Pause()
        {
            Paused?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            Stopped?.Invoke(this, EventArgs.Empty);
            // Arms Loaded again for the next time Status becomes Playing.
            IsStopped = true;
        }

        void SetTimeToEnd()
        {
            // For example, a Duration of 2:00 and a Position of 0:45 give 1:15.
            TimeToEnd = Duration - Position;
        }

        public void OnEnded()
        {
            Ended?.Invoke();
        }

        void OnUpdated()
        {
            // Runs on every tick, but Loaded fires only on the first tick that sees Playing after
            // IsStopped was set.
            if (IsStopped && Status == DXVideoStatus.Playing)
            {
                Loaded?.Invoke();
                IsStopped = false;
            }
        }
    }
}
