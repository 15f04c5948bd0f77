// Stand-in for Plugin.Media (the phone's camera and photo gallery): a pick or a shot hands back a copy of the image
// file the host was given with `photo PATH` (and forgets it), else null, as when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new HostMedia();
    }

    sealed class HostMedia : IMedia
    {
        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// The camera and gallery are always reported available, whatever the machine has.
        /// </summary>
        public bool IsCameraAvailable => true;

        public bool IsPickPhotoSupported => true;

        public bool IsTakePhotoSupported => true;

        /// <summary>
        /// options are ignored: the picture is handed back as it was given, with no resizing,
        /// compression or rotation, unlike the plugin.
        /// </summary>
        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return TakeHostPhoto();
        }

        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return TakeHostPhoto();
        }

        static MediaFile TakeHostPhoto()
        {
            var source = Stubs.Host.PhotoPath;
            Stubs.Host.PhotoPath = null;
            if (string.IsNullOrEmpty(source) || !File.Exists(source))
                return null;
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "media-" + Environment.ProcessId)).FullName;
            var copy = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(source));
            File.Copy(source, copy);
            return new MediaFile(copy);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsPickPhotoSupported { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize
    {
        Large
    }

    public enum CameraDevice
    {
        Rear
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public bool RotateImage { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public bool SaveToAlbum { get; set; }
        public bool AllowCropping { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public bool RotateImage { get; set; }
        public bool SaveMetaData { get; set; }
    }

    public class MediaFile
    {
        readonly string path;

        public MediaFile(string path)
        {
            this.path = path;
        }

        public Stream GetStream()
        {
            return File.OpenRead(path);
        }
    }
}
