// Stand-in for Android's VideoView, MediaController and MediaPlayer: a source is opened and prepared (its length read
// from the MP4 header), then playing moves the position on with the clock until it reaches the end. Nothing is decoded.
// The web is out of reach here: a video at a web address plays from the file of the same name in the host's video
// folder (Stubs.Host.VideoFolder), else it can't be played, as a phone without a connection finds.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Android.Content;
using Xamarin.Forms;

namespace Android.Media
{
    public class PlaybackParams : Java.Lang.Object
    {
        internal float Speed = 1f;

        public PlaybackParams SetSpeed(float speed)
        {
            Speed = speed;
            return this;
        }
    }

    public class MediaPlayer : Java.Lang.Object
    {
        readonly Stopwatch clock = new Stopwatch();
        int offset;
        float speed = 1f;
        int generation;
        internal float LeftVolume = 1f, RightVolume = 1f;
        internal event EventHandler Completed;

        MediaPlayer(int duration)
        {
            Duration = duration;
        }

        internal int Duration { get; }

        internal int CurrentPosition => (int)Math.Min(Duration, offset + clock.ElapsedMilliseconds * speed);

        internal bool IsPlaying => clock.IsRunning;

        public PlaybackParams PlaybackParams
        {
            get => new PlaybackParams().SetSpeed(speed);
            set
            {
                offset = CurrentPosition;
                if (clock.IsRunning)
                {
                    clock.Restart();
                }
                speed = value.Speed;
            }
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            LeftVolume = leftVolume;
            RightVolume = rightVolume;
        }

        internal void Start()
        {
            if (IsPlaying)
            {
                return;
            }
            if (CurrentPosition >= Duration)
            {
                offset = 0;
            }
            clock.Restart();
            var current = ++generation;
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () => Tick(current));
        }

        internal void Pause()
        {
            offset = CurrentPosition;
            clock.Reset();
            generation++;
        }

        internal void SeekTo(int msec)
        {
            offset = Math.Max(0, Math.Min(Duration, msec));
            if (clock.IsRunning)
            {
                clock.Restart();
            }
        }

        bool Tick(int current)
        {
            if (current != generation || !IsPlaying)
            {
                return false;
            }
            if (CurrentPosition < Duration)
            {
                return true;
            }
            Pause();
            offset = Duration;
            Completed?.Invoke(this, EventArgs.Empty);
            return false;
        }

        // Opens a file path, file: URI, android.resource: URI or web address and reads its length; null when it can't be
        // played.
        internal static MediaPlayer Open(string source)
        {
            string file = null;
            if (source.StartsWith("http://") || source.StartsWith("https://"))
            {
                var name = Path.GetFileName(new System.Uri(source).AbsolutePath);
                file = name.Length == 0 ? null : Path.Combine(Stubs.Host.VideoFolder, name);
            }
            else if (source.StartsWith("file://"))
            {
                file = new System.Uri(source).LocalPath;
            }
            else if (source.StartsWith("android.resource://"))
            {
                // Only the last path segment is used, as a file name stem matched against files in
                // Resources/raw beside the app. A numeric resource id, which Android also accepts
                // in such a URI, finds nothing here.
                var name = source.Substring(source.LastIndexOf('/') + 1);
                var raw = Path.Combine(AppContext.BaseDirectory, "Resources", "raw");
                file = Directory.Exists(raw) ? Directory.GetFiles(raw, name + ".*").FirstOrDefault() : null;
            }
            else if (!source.Contains("://"))
            {
                file = source;
            }
            // Any other scheme, such as content:, leaves file null, so the source can't be played
            // here. Android's MediaPlayer can open content: URIs through a content resolver.
            if (file == null || !File.Exists(file))
            {
                return null;
            }
            using (var stream = File.OpenRead(file))
            {
                var duration = FindDuration(new BinaryReader(stream), 0, stream.Length);
                return duration.HasValue ? new MediaPlayer(duration.Value) : null;
            }
        }

        // Walks the ISO media boxes to moov/mvhd, which holds the time scale and the duration.
        static int? FindDuration(BinaryReader reader, long start, long end)
        {
            var position = start;
            while (position + 8 <= end)
            {
                reader.BaseStream.Position = position;
                long size = ReadUInt32(reader);
                var type = Encoding.ASCII.GetString(reader.ReadBytes(4));
                long header = 8;
                if (size == 1)
                {
                    size = (long)ReadUInt64(reader);
                    header = 16;
                }
                else if (size == 0)
                {
                    size = end - position;
                }
                if (size < header)
                {
                    return null;
                }
                if (type == "moov")
                {
                    return FindDuration(reader, position + header, position + size);
                }
                if (type == "mvhd")
                {
                    var version = reader.ReadByte();
                    reader.ReadBytes(3);
                    reader.ReadBytes(version == 1 ? 16 : 8);
                    ulong timescale = ReadUInt32(reader);
                    var duration = version == 1 ? ReadUInt64(reader) : ReadUInt32(reader);
                    return timescale == 0 ? (int?)null : (int)(duration * 1000 / timescale);
                }
                position += size;
            }
            return null;
        }

        static uint ReadUInt32(BinaryReader reader)
        {
            var b = reader.ReadBytes(4);
            return b.Length < 4 ? 0 : (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        static ulong ReadUInt64(BinaryReader reader)
        {
            return (ulong)ReadUInt32(reader) << 32 | ReadUInt32(reader);
        }
    }
}

namespace Android.Widget
{
    using Android.Media;

    public class MediaController : FrameLayout
    {
        internal IMediaPlayerControl Player;

        public MediaController(Context context) : base(context)
        {
        }

        public void SetMediaPlayer(IMediaPlayerControl player)
        {
            Player = player;
        }

        public interface IMediaPlayerControl
        {
            int Duration { get; }
            int CurrentPosition { get; }
            bool IsPlaying { get; }
            void Start();
            void Pause();
            void SeekTo(int msec);
        }
    }

    public class VideoView : Android.Views.View, MediaController.IMediaPlayerControl
    {
        MediaPlayer player;
        MediaController controller;
        bool startWhenPrepared;
        int seekWhenPrepared;
        int generation;

        public VideoView(Context context) : base(context)
        {
        }

        // Raised with the prepared MediaPlayer as sender.
        public event EventHandler Prepared;

        public event EventHandler Completion;

        public int Duration => player?.Duration ?? -1;

        public int CurrentPosition => player?.CurrentPosition ?? 0;

        public bool IsPlaying => player?.IsPlaying ?? false;

        public void SetVideoURI(Net.Uri uri)
        {
            Open(uri.ToString());
        }

        public void SetVideoPath(string path)
        {
            Open(path);
        }

        /// <summary>
        /// The controller is only kept. Android's VideoView anchors the controller to itself and
        /// shows it when the view is touched; here nothing is attached or shown.
        /// </summary>
        public void SetMediaController(MediaController controller)
        {
            this.controller = controller;
        }

        public void Start()
        {
            player?.Start();
            startWhenPrepared = true;
        }

        public void Pause()
        {
            player?.Pause();
            startWhenPrepared = false;
        }

        public void StopPlayback()
        {
            player?.Pause();
            player = null;
            generation++;
            startWhenPrepared = false;
        }

        public void SeekTo(int msec)
        {
            if (player != null)
            {
                player.SeekTo(msec);
            }
            else
            {
                seekWhenPrepared = msec;
            }
        }

        // Android prepares asynchronously: Prepared comes after the caller's current work.
        void Open(string source)
        {
            StopPlayback();
            seekWhenPrepared = 0;
            var current = generation;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (current != generation)
                {
                    return;
                }
                var opened = MediaPlayer.Open(source);
                if (opened == null)
                {
                    // Android's VideoView would raise its Error event and, when no handler takes
                    // it, show a "Can't play this video" dialog. This stub raises nothing and only
                    // writes this line.
                    Console.Error.WriteLine("VideoView: can't play this video: " + source);
                    return;
                }
                player = opened;
                Console.WriteLine($"VideoView: prepared {source} ({TimeSpan.FromMilliseconds(player.Duration):m\\:ss\\.f})");
                player.Completed += (sender, args) =>
                {
                    Console.WriteLine("VideoView: played to the end");
                    Completion?.Invoke(sender, args);
                };
                Prepared?.Invoke(player, EventArgs.Empty);
                if (seekWhenPrepared != 0)
                {
                    player.SeekTo(seekWhenPrepared);
                }
                if (startWhenPrepared)
                {
                    player.Start();
                }
            });
        }
    }
}
