// Stand-in for FFImageLoading: CachedImage is a Xamarin.Forms Image whose loaded image bytes are kept in a small
// cache (ImageService) that the app can invalidate; GetImageAsJpgAsync really re-encodes the image with SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory = 0,
        Disk = 1,
        All = 2,
        None = 3
    }
}

namespace FFImageLoading.Helpers
{
    public interface IMiniLogger
    {
        void Debug(string message);

        void Error(string errorMessage);

        void Error(string errorMessage, Exception ex);
    }
}

namespace FFImageLoading.Work
{
    // Nothing from here is called; a type makes the namespace exist for the `using` in DXImage.cs.
    internal static class NamespaceMarker
    {
    }
}

namespace FFImageLoading
{
    /// <summary>
    /// One in-memory list of at most 50 entries serves as the whole cache, dropping the oldest
    /// entry first; FFImageLoading keeps separate memory and disk caches.
    /// </summary>
    public class ImageService
    {
        const int CacheSize = 50;
        static readonly HttpClient http = new HttpClient();
        readonly object gate = new object();
        // Loaded images by key (the url or file path), oldest first.
        readonly List<KeyValuePair<string, byte[]>> cache = new List<KeyValuePair<string, byte[]>>();

        public static ImageService Instance { get; } = new ImageService();

        public Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            // Memory, Disk and All all clear the same list, and None leaves it alone.
            if (cacheType != CacheType.None)
            {
                lock (gate)
                {
                    cache.RemoveAll(e => removeSimilar ? e.Key.StartsWith(key, StringComparison.Ordinal) : e.Key == key);
                }
            }
            return Task.CompletedTask;
        }

        static string KeyOf(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FileImageSource file:
                    return file.File;
                default:
                    return null;
            }
        }

        /// <summary>The bytes of an image source, from the cache when it was loaded before.</summary>
        internal async Task<byte[]> LoadAsync(ImageSource source, int retryCount, int retryDelay)
        {
            var key = KeyOf(source);
            lock (gate)
            {
                var cached = cache.FirstOrDefault(e => e.Key == key);
                if (key != null && cached.Value != null)
                {
                    return cached.Value;
                }
            }
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    var bytes = await Read(source);
                    if (key != null && bytes != null)
                    {
                        lock (gate)
                        {
                            cache.RemoveAll(e => e.Key == key);
                            cache.Add(new KeyValuePair<string, byte[]>(key, bytes));
                            if (cache.Count > CacheSize)
                            {
                                cache.RemoveAt(0);
                            }
                        }
                    }
                    return bytes;
                }
                catch (Exception) when (attempt < retryCount)
                {
                    await Task.Delay(retryDelay);
                }
            }
        }

        static async Task<byte[]> Read(ImageSource source)
        {
            switch (source)
            {
                case UriImageSource uri when uri.Uri.IsFile:
                    return File.ReadAllBytes(uri.Uri.LocalPath);
                case UriImageSource uri:
                    return await http.GetByteArrayAsync(uri.Uri);
                case FileImageSource file:
                    // A file:// URL (the storage stand-in's) names the file it points at
                    var path = Uri.TryCreate(file.File, UriKind.Absolute, out var url) && url.IsFile ? url.LocalPath : file.File;
                    return File.Exists(path) ? File.ReadAllBytes(path) : null;
                case IStreamImageSource stream:
                    using (var input = await stream.GetStreamAsync(CancellationToken.None))
                    using (var copy = new MemoryStream())
                    {
                        if (input == null)
                        {
                            return null;
                        }
                        await input.CopyToAsync(copy);
                        return copy.ToArray();
                    }
                default:
                    return null;
            }
        }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        /// <summary>
        /// Nothing in this stub reads these cache, downsampling, bitmap and fade settings, unlike
        /// FFImageLoading's CachedImage, which applies them; only RetryCount and RetryDelay take
        /// effect here.
        /// </summary>
        public CacheType? CacheType { get; set; }

        public TimeSpan? CacheDuration { get; set; }

        public bool BitmapOptimizations { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public double DownsampleWidth { get; set; }

        public double DownsampleHeight { get; set; }

        public bool? FadeAnimationEnabled { get; set; }

        public int? FadeAnimationDuration { get; set; }

        public bool? FadeAnimationForCachedImages { get; set; }

        public int RetryCount { get; set; }

        public int RetryDelay { get; set; } = 250;

        /// <summary>The shown image as JPEG, scaled to fit the desired size (a 0 side follows the aspect); null without an image.</summary>
        public async Task<byte[]> GetImageAsJpgAsync(int quality = 90, int desiredWidth = 0, int desiredHeight = 0)
        {
            var bytes = Source == null ? null : await ImageService.Instance.LoadAsync(Source, RetryCount, RetryDelay);
            if (bytes == null)
            {
                return null;
            }
            using (var bitmap = SKBitmap.Decode(bytes))
            {
                if (bitmap == null)
                {
                    return null;
                }
                var scale = 1.0;
                if (desiredWidth > 0 && desiredHeight > 0)
                {
                    scale = Math.Min((double)desiredWidth / bitmap.Width, (double)desiredHeight / bitmap.Height);
                }
                else if (desiredWidth > 0)
                {
                    scale = (double)desiredWidth / bitmap.Width;
                }
                else if (desiredHeight > 0)
                {
                    scale = (double)desiredHeight / bitmap.Height;
                }
                var info = new SKImageInfo(Math.Max(1, (int)Math.Round(bitmap.Width * scale)), Math.Max(1, (int)Math.Round(bitmap.Height * scale)));
                using (var scaled = bitmap.Resize(info, SKFilterQuality.High))
                using (var image = SKImage.FromBitmap(scaled ?? bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
