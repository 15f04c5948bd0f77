/*
 * Wraps the FFImageLoading cached image view with fixed caching, downsampling, fade and retry
 * settings. It also adds helpers that set the source from bytes, an ImageSource, an embedded
 * resource or a URL, and that export the image as JPEG bytes. UpdateLayout maps the device layout
 * type onto four empty virtual hooks for subclasses to fill in. DXImageLogger implements the
 * library's IMiniLogger by writing messages to the console.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TorvoVik.Data.Model;
using TorvoVik.Utils;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Helpers;
using SkiaSharp;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.Image
{
    public class DXImage : CachedImage
    {
        /// <summary>
        /// This quality is also passed to the media picker in DXImageSelector, so picked photos and
        /// exported images are compressed alike.
        /// </summary>
        public const int JpegQuality = 92;

        public LayoutOptions Horizontal { set => HorizontalOptions = value; }
        public LayoutOptions Vertical { set => VerticalOptions = value; }

        public Color Color { set => BackgroundColor = value; }


        public DXImage()
        {
            // Caches in memory and on disk for 30 days, and decodes at the view's size. The fade
            // runs only for images not served from the cache, and a failed load is retried 3
            // times, 500 ms apart.
            CacheType = FFImageLoading.Cache.CacheType.All;
            CacheDuration = TimeSpan.FromDays(30);
            BitmapOptimizations = true;
            DownsampleToViewSize = true;
            Aspect = Aspect.AspectFit;
            FadeAnimationEnabled = true;
            FadeAnimationDuration = 500;
            FadeAnimationForCachedImages = false;
            RetryCount = 3;
            RetryDelay = 500;
        }


        public static void Init()
        {
        }

        public void FromByteArray(byte[] bytes)
        {
            // The factory builds a new MemoryStream over the same array each time the source is
            // opened, so the image can be decoded again.
            Source = ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public void FromSource(ImageSource source)
        {
            Source = source;
        }

        public void FromResource(string resource)
        {
            // A null resource clears the image. Otherwise the embedded resource is looked up as
            // DXResource.Path + ".Images." + resource in DXResource.Assembly.
            Source = resource == null ? null : ImageSource.FromResource(DXResource.Path + ".Images." + resource, DXResource.Assembly);
        }

        public void FromUrl(string url)
        {
            Source = DXImageModel.GetAbsoluteUrl(url);
        }

        public async Task<byte[]> ToByteArray(int width, int height)
        {
            // Renders the current image through CachedImage.GetImageAsJpgAsync at JpegQuality and
            // the given size.
            return await GetImageAsJpgAsync(JpegQuality, width, height);
        }

        public void UpdateLayout()
        {
            UpdateLayout(DXDevice.GetLayoutType(false));
        }

        /// <summary>
        /// Layout types that match no case leave the image unchanged.
        /// </summary>
        public virtual void UpdateLayout(LayoutType type)
        {
            switch (type)
            {
                case LayoutType.Landscape:
                    Landscape();
                    break;

                case LayoutType.Portrait:
                    Portrait();
                    break;

                case LayoutType.MobileLandscape:
                    MobileLandscape();
                    break;

                case LayoutType.MobilePortrait:
                    MobilePortrait();
                    break;
            }
        }

        protected virtual void Landscape()
        {
        }

        protected virtual void Portrait()
        {
        }

        protected virtual void MobileLandscape()
        {
        }

        protected virtual void MobilePortrait()
        {
        }
    }


    /// <summary>
    /// IMiniLogger is FFImageLoading's logging interface. Debug and error messages both go to the
    /// console.
    /// </summary>
    class DXImageLogger : IMiniLogger
    {
        public void Debug(string msg)
        {
            Console.WriteLine(msg);
        }

        public void Error(string msg)
        {
            Console.WriteLine(msg);
        }

        /// <summary>
        /// Puts the exception's text on a new line after the message.
        /// </summary>
        public void Error(string msg, Exception ex) => Error($"{msg}{Environment.NewLine}{ex}");
    }
}
