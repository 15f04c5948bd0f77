// Stand-in for Plugin.FirebaseStorage (a file storage server): files kept under the app's data folder
// (Host.DataFolder/storage/<path>), download URLs are file:// URIs of the stored files.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FirebaseStorage
{
    public interface IFirebaseStorage
    {
        IStorage Instance { get; }
    }

    public interface IStorage
    {
        IStorageReference RootReference { get; }
    }

    public interface IStorageReference
    {
        IStorageReference Child(string path);
        Task PutBytesAsync(byte[] bytes, MetadataChange metadata, IProgress<IUploadState> progress);
        Task<byte[]> GetBytesAsync(long maxBytes);
        Task<Uri> GetDownloadUrlAsync();
        Task DeleteAsync();
    }

    public interface IUploadState
    {
        long BytesTransferred { get; }
        long TotalByteCount { get; }
    }

    public class MetadataChange
    {
        public string ContentType { get; set; }
    }

    public class StorageException : Exception
    {
        public StorageException(string message) : base(message)
        {
        }
    }

    public sealed class CrossFirebaseStorage : IFirebaseStorage, IStorage
    {
        public static IFirebaseStorage Current { get; } = new CrossFirebaseStorage();

        public IStorage Instance => this;

        public IStorageReference RootReference => new StorageReference("");
    }

    sealed class StorageReference : IStorageReference
    {
        readonly string path;

        public StorageReference(string path)
        {
            this.path = path;
        }

        string File => Path.Combine(Stubs.Host.DataFolder, "storage", path.Replace('/', Path.DirectorySeparatorChar));

        public IStorageReference Child(string child)
        {
            var joined = (path + "/" + child).Trim('/');
            return new StorageReference(joined);
        }

        /// <summary>
        /// The metadata is ignored and progress is reported once, with the full length, after the
        /// write; a real upload stores the content type and reports progress during the transfer.
        /// </summary>
        public async Task PutBytesAsync(byte[] bytes, MetadataChange metadata, IProgress<IUploadState> progress)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            await System.IO.File.WriteAllBytesAsync(File, bytes);
            progress?.Report(new UploadState(bytes.Length, bytes.Length));
        }

        public async Task<byte[]> GetBytesAsync(long maxBytes)
        {
            var info = Existing();
            if (info.Length > maxBytes)
                throw new StorageException("The object " + path + " is larger than " + maxBytes + " bytes.");
            return await System.IO.File.ReadAllBytesAsync(info.FullName);
        }

        public async Task<Uri> GetDownloadUrlAsync()
        {
            return new Uri(Existing().FullName);
        }

        public async Task DeleteAsync()
        {
            System.IO.File.Delete(Existing().FullName);
        }

        FileInfo Existing()
        {
            var info = new FileInfo(File);
            if (!info.Exists)
                throw new StorageException("Object does not exist at location " + path + ".");
            return info;
        }
    }

    sealed class UploadState : IUploadState
    {
        public UploadState(long transferred, long total)
        {
            BytesTransferred = transferred;
            TotalByteCount = total;
        }

        public long BytesTransferred { get; }

        public long TotalByteCount { get; }
    }
}
