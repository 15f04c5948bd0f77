// Stand-in for the phone's UI platform under Xamarin.Forms: a headless one that installs platform services,
// a single-threaded main loop with timers, a ticker for animations, and lays out the shown page and popups.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public static class Headless
    {
        /// <summary>
        /// The display is fixed as a portrait phone of 411 by 823 at scale 2.625, so
        /// PixelScreenSize is 1078.875 by 2160.375, not the whole pixels a device reports.
        /// </summary>
        public const double DisplayWidth = 411;
        public const double DisplayHeight = 823;
        public const double DisplayScale = 2.625;

        static readonly object gate = new object();
        static readonly Queue<(Action Action, bool Background)> work = new Queue<(Action, bool)>();
        static readonly List<HeadlessTimer> timers = new List<HeadlessTimer>();
        static readonly AutoResetEvent wake = new AutoResetEvent(false);
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static readonly HashSet<Element> attached = new HashSet<Element>();
        static readonly List<Page> shownPages = new List<Page>();
        static readonly List<View> shownPopups = new List<View>();
        static Thread mainThread;
        static bool initialized;
        // True while running a repeating timer or work that one posted: such work does not keep PumpUntilIdle going.
        static bool background;

        /// <summary>Set when the app asked to quit.</summary>
        public static bool QuitRequested;

        public static Thread MainThread => mainThread;

        public static void Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Ticker.SetDefault(new HeadlessTicker());
        }

        internal static bool OnMainThread => Thread.CurrentThread == mainThread;

        /// <summary>
        /// Posted work runs only while the main thread is inside Pump or PumpUntilIdle, unlike
        /// Android, whose main looper runs by itself.
        /// </summary>
        internal static void Post(Action action)
        {
            lock (gate)
            {
                work.Enqueue((action, background && OnMainThread));
            }
            wake.Set();
        }

        /// <summary>
        /// Timers likewise fire only during a pump, and late if the pump starts after their due
        /// time; a callback that returns true is rescheduled from the time it ran, not from its old
        /// due time.
        /// </summary>
        internal static void AddTimer(TimeSpan interval, Func<bool> callback, bool animation = false)
        {
            lock (gate)
            {
                timers.Add(new HeadlessTimer { Interval = interval, Due = clock.Elapsed + interval, Callback = callback, Animation = animation });
            }
            wake.Set();
        }

        /// <summary>Runs posted work and due timers on this (the main) thread for the given time.</summary>
        public static void Pump(TimeSpan duration)
        {
            var end = clock.Elapsed + duration;
            while (true)
            {
                RunReady();
                var now = clock.Elapsed;
                if (now >= end)
                {
                    return;
                }
                var wait = end - now;
                var next = NextDue();
                if (next.HasValue && next.Value - now < wait)
                {
                    wait = next.Value - now;
                }
                if (wait > TimeSpan.Zero)
                {
                    wake.WaitOne(wait);
                }
            }
        }

        /// <summary>
        /// Runs until nothing has been ready for a short quiet time (at most five seconds): posted work, first firings
        /// of timers and running animations keep it going; a timer that already repeats does not.
        /// </summary>
        public static void PumpUntilIdle()
        {
            var quiet = TimeSpan.FromMilliseconds(200);
            var end = clock.Elapsed + TimeSpan.FromSeconds(5);
            var lastBusy = clock.Elapsed;
            while (clock.Elapsed < end)
            {
                if (RunReady())
                {
                    lastBusy = clock.Elapsed;
                    continue;
                }
                var now = clock.Elapsed;
                bool pending;
                lock (gate)
                {
                    pending = timers.Any(t => (!t.Repeated || t.Animation) && t.Due <= now + quiet);
                }
                if (now - lastBusy >= quiet && !pending)
                {
                    return;
                }
                var wait = lastBusy + quiet - now;
                var next = NextDue();
                if (next.HasValue && (next.Value - now < wait || wait <= TimeSpan.Zero))
                {
                    wait = next.Value - now;
                }
                if (wait > TimeSpan.Zero)
                {
                    wake.WaitOne(wait);
                }
            }
        }

        static TimeSpan? NextDue()
        {
            lock (gate)
            {
                return work.Count > 0 ? clock.Elapsed : timers.Count == 0 ? (TimeSpan?)null : timers.Min(t => t.Due);
            }
        }

        // One round: the posted work, then the due timers, then the shown page and popups. True if anything ran.
        static bool RunReady()
        {
            var ran = false;
            List<(Action Action, bool Background)> batch;
            lock (gate)
            {
                batch = work.ToList();
                work.Clear();
            }
            foreach (var item in batch)
            {
                background = item.Background;
                Run(item.Action);
                ran |= !item.Background;
            }
            List<HeadlessTimer> due;
            lock (gate)
            {
                var now = clock.Elapsed;
                due = timers.Where(t => t.Due <= now).OrderBy(t => t.Due).ToList();
                foreach (var timer in due)
                {
                    timers.Remove(timer);
                }
            }
            foreach (var timer in due)
            {
                var again = false;
                background = timer.Repeated && !timer.Animation;
                Run(() => again = timer.Callback());
                ran |= !timer.Repeated || timer.Animation;
                if (again)
                {
                    lock (gate)
                    {
                        timer.Due = clock.Elapsed + timer.Interval;
                        timer.Repeated = true;
                        timers.Add(timer);
                    }
                }
            }
            background = false;
            return UpdateShown() | ran;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("unhandled exception on the main thread: " + e);
            }
        }

        /// <summary>Shows a page full screen (the app's main page and pushed modal pages are shown by themselves).</summary>
        public static void Show(Page page)
        {
            if (page == null || shownPages.Contains(page))
            {
                return;
            }
            shownPages.Add(page);
            Attach(page);
            page.Layout(new Rectangle(0, 0, DisplayWidth, DisplayHeight));
        }

        // Follows Application.Current.MainPage, its modal pages and Host.Popups.
        static bool UpdateShown()
        {
            var changed = false;
            var main = Application.Current?.MainPage;
            var pages = new List<Page>();
            if (main != null)
            {
                pages.Add(main);
                pages.AddRange(main.Navigation.ModalStack);
            }
            foreach (var page in shownPages.Except(pages).ToList())
            {
                shownPages.Remove(page);
                Detach(page);
                changed = true;
            }
            foreach (var page in pages.Where(p => !shownPages.Contains(p)))
            {
                Show(page);
                changed = true;
            }
            var popups = Host.Popups.ToList();
            foreach (var popup in shownPopups.Except(popups).ToList())
            {
                shownPopups.Remove(popup);
                popup.MeasureInvalidated -= OnPopupMeasureInvalidated;
                Detach(popup);
                changed = true;
            }
            foreach (var popup in popups.Where(p => !shownPopups.Contains(p)))
            {
                shownPopups.Add(popup);
                Attach(popup);
                LayoutPopup(popup);
                popup.MeasureInvalidated += OnPopupMeasureInvalidated;
                changed = true;
            }
            return changed;
        }

        static void OnPopupMeasureInvalidated(object sender, EventArgs e)
        {
            var popup = (View)sender;
            Post(() =>
            {
                if (shownPopups.Contains(popup))
                {
                    LayoutPopup(popup);
                }
            });
        }

        // A popup fills the display unless it asks for a size or to be only as big as its content; it is centred.
        static void LayoutPopup(View popup)
        {
            var size = popup.Measure(DisplayWidth, DisplayHeight, MeasureFlags.IncludeMargins).Request;
            var width = popup.WidthRequest >= 0 ? popup.WidthRequest : popup.HorizontalOptions.Alignment == LayoutAlignment.Fill ? DisplayWidth : size.Width;
            var height = popup.HeightRequest >= 0 ? popup.HeightRequest : popup.VerticalOptions.Alignment == LayoutAlignment.Fill ? DisplayHeight : size.Height;
            width = Math.Min(width, DisplayWidth);
            height = Math.Min(height, DisplayHeight);
            popup.Layout(new Rectangle((DisplayWidth - width) / 2, (DisplayHeight - height) / 2, width, height));
        }

        static void Attach(Element root)
        {
            root.DescendantAdded += OnDescendantAdded;
            Enable(root);
        }

        static void Detach(Element root)
        {
            root.DescendantAdded -= OnDescendantAdded;
            attached.Remove(root);
            foreach (var element in root.Descendants())
            {
                attached.Remove(element);
            }
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Enable(e.Element);
        }

        // Renders an element and its children: from here on they measure and lay out.
        static void Enable(Element element)
        {
            if (element is VisualElement visual && attached.Add(element))
            {
                visual.IsPlatformEnabled = true;
                Host.ElementShown?.Invoke(visual);
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                Enable(child);
            }
        }

        /// <summary>A rough text size for a font size: average glyph width 0.55 em, line height 1.2 em.</summary>
        public static Size MeasureText(string text, double fontSize, double widthConstraint, bool wrap)
        {
            text = text ?? "";
            var lines = text.Split('\n');
            // No font is measured: 10 characters at size 16 give 10 × 8.8 = 88 wide and ceil(19.2)
            // = 20 high; with wrapping, a 100-character line (880) in a width of 400 counts
            // ceil(2.2) = 3 lines, 58 high, split by width alone, not at words as Android does.
            var charWidth = fontSize * 0.55;
            var width = 0.0;
            var count = 0;
            foreach (var line in lines)
            {
                var lineWidth = line.Length * charWidth;
                if (wrap && !double.IsInfinity(widthConstraint) && widthConstraint > 0 && lineWidth > widthConstraint)
                {
                    count += (int)Math.Ceiling(lineWidth / widthConstraint);
                    width = widthConstraint;
                }
                else
                {
                    count++;
                    width = Math.Max(width, lineWidth);
                }
            }
            return new Size(Math.Ceiling(width), Math.Ceiling(count * fontSize * 1.2));
        }

        /// <summary>
        /// Sizes are rough constants and text estimates instead of native measurements; any view
        /// without a case here measures as zero, and the minimum width is the request width capped
        /// at 40.
        /// </summary>
        internal static SizeRequest NativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            Size size;
            switch (view)
            {
                case Label label:
                    var text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
                    var wrap = label.LineBreakMode == LineBreakMode.WordWrap || label.LineBreakMode == LineBreakMode.CharacterWrap;
                    size = MeasureText(text, label.FontSize, widthConstraint, wrap);
                    if (label.MaxLines > 0)
                    {
                        size.Height = Math.Min(size.Height, Math.Ceiling(label.MaxLines * label.FontSize * 1.2));
                    }
                    size.Width += label.Padding.HorizontalThickness;
                    size.Height += label.Padding.VerticalThickness;
                    break;
                case Button button:
                    size = MeasureText(button.Text, button.FontSize, double.PositiveInfinity, false);
                    size = new Size(Math.Max(88, size.Width + 32), Math.Max(48, size.Height + 24));
                    break;
                case Editor editor:
                    size = MeasureText(string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text, editor.FontSize, widthConstraint, true);
                    size = new Size(size.Width + 8, Math.Max(45, size.Height + 24));
                    break;
                case Entry entry:
                    size = MeasureText(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, double.PositiveInfinity, false);
                    size = new Size(size.Width + 8, Math.Max(45, size.Height + 24));
                    break;
                case SearchBar search:
                    size = new Size(200, 48);
                    break;
                case Picker picker:
                    size = MeasureText(picker.SelectedItem?.ToString() ?? picker.Title, picker.FontSize, double.PositiveInfinity, false);
                    size = new Size(size.Width + 8, Math.Max(45, size.Height + 24));
                    break;
                case DatePicker date:
                    size = MeasureText(date.Date.ToString(date.Format), date.FontSize, double.PositiveInfinity, false);
                    size = new Size(size.Width + 8, Math.Max(45, size.Height + 24));
                    break;
                case TimePicker time:
                    size = MeasureText(DateTime.Today.Add(time.Time).ToString(time.Format), time.FontSize, double.PositiveInfinity, false);
                    size = new Size(size.Width + 8, Math.Max(45, size.Height + 24));
                    break;
                case Switch _:
                    size = new Size(51, 31);
                    break;
                case CheckBox _:
                case RadioButton _:
                    size = new Size(32, 32);
                    break;
                case ActivityIndicator _:
                    size = new Size(40, 40);
                    break;
                case Slider _:
                case Stepper _:
                case ProgressBar _:
                    size = new Size(100, 40);
                    break;
                default:
                    size = Size.Zero;
                    break;
            }
            if (!double.IsInfinity(widthConstraint) && size.Width > widthConstraint)
            {
                size.Width = widthConstraint;
            }
            return new SizeRequest(size, new Size(Math.Min(size.Width, 40), size.Height));
        }

        class HeadlessTimer
        {
            public TimeSpan Interval;
            public TimeSpan Due;
            public Func<bool> Callback;
            public bool Repeated;
            public bool Animation;
        }

        class MainLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Headless.Post(() => d(state));
            }

            /// <summary>
            /// Called off the main thread, this blocks until a pump runs the work, so with no pump
            /// under way it keeps waiting.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                if (OnMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Headless.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        /// <summary>
        /// Animations advance one tick per 16 ms of pumping and not at all between pumps, unlike a
        /// device, which ticks with the display.
        /// </summary>
        class HeadlessTicker : Ticker
        {
            // Each enabling starts its own 16 ms timer; disabling ends it.
            int generation;
            bool running;

            protected override void EnableTimer()
            {
                if (running)
                {
                    return;
                }
                running = true;
                var mine = ++generation;
                AddTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (!running || mine != generation)
                    {
                        return false;
                    }
                    SendSignals();
                    return running && mine == generation;
                }, true);
            }

            protected override void DisableTimer()
            {
                running = false;
            }
        }

        class HeadlessDeviceInfo : DeviceInfo
        {
            public HeadlessDeviceInfo()
            {
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(DisplayWidth * DisplayScale, DisplayHeight * DisplayScale);

            public override Size ScaledScreenSize => new Size(DisplayWidth, DisplayHeight);

            public override double ScalingFactor => DisplayScale;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                resources[Device.Styles.TitleStyleKey] = TextStyle(24);
                resources[Device.Styles.SubtitleStyleKey] = TextStyle(16);
                resources[Device.Styles.BodyStyleKey] = TextStyle(16);
                resources[Device.Styles.CaptionStyleKey] = TextStyle(12);
                resources[Device.Styles.ListItemTextStyleKey] = TextStyle(16);
                resources[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(14);
                return resources;
            }

            static Style TextStyle(double size)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                return style;
            }
        }

        class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();

            public bool IsInvokeRequired => !OnMainThread;

            /// <summary>
            /// Always Light, unlike Android, which follows the system's dark setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                Post(action);
            }

            public Ticker CreateTicker()
            {
                return new HeadlessTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }

            // Android's sizes in dp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default:
                        return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
                }
            }

            /// <summary>
            /// Every named colour gives Color.Default, unlike Android, which looks the name up
            /// among its platform colours.
            /// </summary>
            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                if (uri.IsFile)
                {
                    return File.OpenRead(uri.LocalPath);
                }
                var response = await http.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync();
            }

            /// <summary>
            /// Storage is a plain folder under Host.DataFolder, created here if missing, instead of
            /// the app's private storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new FolderStorage(Path.Combine(Host.DataFolder, "isolated"));
            }

            /// <summary>
            /// The address is only printed to the console; no other app is opened, as Android would
            /// do.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("open: " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                AddTimer(interval, callback);
            }

            public void QuitApplication()
            {
                QuitRequested = true;
            }

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return NativeSize(view, widthConstraint, heightConstraint);
            }
        }

        class FolderStorage : IIsolatedStorageFile
        {
            readonly string root;

            public FolderStorage(string root)
            {
                this.root = Directory.CreateDirectory(root).FullName;
            }

            string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }
}
