/*
 * Static helpers around the app's data services. Init turns on Firestore offline persistence, sets
 * the MonkeyCache application id and installs an en-US culture. The other methods wrap Firestore
 * write batches, Firebase Storage reads and writes, the local Barrel cache, file reading, gzip
 * compression and a byte conversion. WriteStorage(object) saves an object as JSON, then UTF-16
 * bytes, then gzip, then an upload, and ReadStorage<T> undoes those steps in reverse order, so
 * both ends must keep the same encoding. Init should run first, because Barrel.Current relies on
 * the application id set there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TorvoVik.Utils;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using Plugin.CloudFirestore;
using Plugin.FirebaseStorage;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TorvoVik.Data
{
    public static class DXData
    {
        /// <summary>
        /// 500 is Firestore's limit on writes in one batch.
        /// </summary>
        public const int MaxBatchSize = 500;
        /// <summary>
        /// Shown in place of NaN once Init makes it the culture's NaN symbol.
        /// </summary>
        public const string NaN = "--";

        /// <summary>
        /// Buffer size in bytes (64 KiB) for the gzip streams.
        /// </summary>
        const int BufferSize = 65536;
        const string ContentType = "application/octet-stream";
        /// <summary>
        /// Days an entry stays valid in the Barrel cache.
        /// </summary>
        const int CacheDuration = 365;

        public static void Init(string appId)
        {
            // Persistence keeps Firestore data and pending writes on the device for offline use.
            GetFirestore().FirestoreSettings = new FirestoreSettings {IsPersistenceEnabled = true};
            Barrel.ApplicationId = appId;

            var fmt = new CultureInfo("en-US");
            var numFmt = fmt.NumberFormat;
            // Pattern 1 writes a percentage with no space, e.g. 0.5 formatted as P0 gives "50%".
            numFmt.PercentPositivePattern = 1;
            numFmt.NaNSymbol = NaN;

            // Setting CurrentCulture affects only the calling thread.
            CultureInfo.CurrentCulture = fmt;
        }

        /*
         * Connectivity
         */

        public static bool HasConnection()
        {
            // True only for full internet access; local-only or constrained access counts as no
            // connection.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /*
         * Text
         */

        public static string Guid()
        {
            return System.Guid.NewGuid().ToString();
        }

        /*
         * URL
         */

        public static bool IsValidUri(string uri)
        {
            bool uriResult = Uri.IsWellFormedUriString(uri, UriKind.Absolute);
            bool uriFormat = new Regex("(http|https)://[\\w-]+(\\.[\\w-]+)+([\\w.,@?^=%&:/~+#-]*[\\w@?^=%&/~+#-])?").IsMatch(uri);
            return uriResult && uriFormat;
        }

        /*
         * Firestore
         */
        
        public static IFirestore GetFirestore()
        {
            return CrossCloudFirestore.Current.Instance;
        }

        public static IWriteBatch StartBatch()
        {
            return GetFirestore().Batch();
        }

        public static async Task CommitBatch(IWriteBatch batch)
        {
            // Offline, the commit is started but not awaited, so the caller is not held until the
            // server confirms the write.
            if (HasConnection())
                await batch.CommitAsync();
            else
                batch.CommitAsync();
        }

        public static void OnWriteDone(Exception ex)
        {
        }

        public static void EnableNetwork()
        {
            GetFirestore().EnableNetworkAsync();
        }

        public static void DisableNetwork()
        {
            GetFirestore().DisableNetworkAsync();
        }

        /*
         * Firestore Storage
         */

        public static string CreateUrl(string path, string file, string ext)
        {
            // Only path is lower-cased: CreateUrl("Users/Ab", "Pic", "png") gives
            // "users/ab/Pic.png".
            return path.ToLower() + "/" + file + "." + ext;
        }

        public static async Task<Uri> GetDataUri(string path)
        {
            return await GetReference(path).GetDownloadUrlAsync();
        }

        /// <summary>
        /// Every storage path is resolved from the storage root.
        /// </summary>
        static IStorageReference GetReference(string url)
        {
            return CrossFirebaseStorage.Current.Instance.RootReference.Child(url);
        }

        /// <summary>
        /// Any failure here gives null instead of an exception.
        /// </summary>
        public static async Task<byte[]> ReadStorage(string url, long maxBytes)
        {
            try
            {
                return await GetReference(url).GetBytesAsync(maxBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async Task<T> ReadStorage<T>(string url)
        {
            try
            {
                // Reads at most 100 * 1024 = 102,400 compressed bytes.
                var byteArray = await ReadStorage(url, 100 * 1024);
                if (byteArray == null)
                    return default;

                var decompressedArray = Decompress(byteArray);
                // Encoding.Unicode is UTF-16, which matches what WriteStorage(object) writes. A
                // failure at any step here returns default(T).
                return JsonConvert.DeserializeObject<T>(Encoding.Unicode.GetString(decompressedArray));
            }
            catch (Exception)
            {
                // ignored
            }
            return default;
        }

        public static async Task WriteStorage(string url, byte[] bytes, string contentType, Action callback = null)
        {
            Progress<IUploadState> progress = null;
            if (callback != null)
            {
                var complete = false;
                progress = new Progress<IUploadState>();
                // The complete flag makes the callback run once, on the first progress report
                // showing all bytes sent.
                progress.ProgressChanged += (sender, args) =>
                {
                    if (args.BytesTransferred >= args.TotalByteCount)
                    {
                        if (!complete)
                        {
                            complete = true;
                            callback();
                        }
                    }
                };
            }

            var metadata = new MetadataChange {ContentType = contentType};
            await GetReference(url).PutBytesAsync(bytes, metadata, progress);
        }

        public static async Task WriteStorage(string url, object obj, Action callback = null)
        {
            var json = JsonConvert.SerializeObject(obj);
            // The JSON is encoded as UTF-16 and gzipped, then uploaded with the octet-stream
            // content type.
            var byteArray = Compress(Encoding.Unicode.GetBytes(json));
            await WriteStorage(url, byteArray, DXData.ContentType, callback);
        }

        public static async Task DeleteStorage(string url)
        {
            try
            {
                // A failed delete, such as for a missing object, is swallowed.
                await GetReference(url).DeleteAsync();
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        /*
         * Cache
         */

        public static IEnumerable<string> GetCacheKeys()
        {
            return Barrel.Current.GetKeys();
        }

        public static T ReadCache<T>(string key)
        {
            return Barrel.Current.Get<T>(key);
        }

        public static void WriteCache<T>(string key, T obj)
        {
            Barrel.Current.Add(key, obj, TimeSpan.FromDays(CacheDuration));
        }

        public static void DeleteCache(string key)
        {
            // Removes only the entry for this key.
            Barrel.Current.Empty(key);
        }

        /*
         * File
         */

        public static byte[] ReadFromFile(string path)
        {
            using (var sourceStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                int bytesRead;
                var offset = 0;
                // The buffer is sized from the file length and filled by repeated reads, because
                // one Read may return fewer bytes than requested.
                var maxSize = (int) sourceStream.Length;
                var buffer = new byte[maxSize];
                while ((bytesRead = sourceStream.Read(buffer, offset, maxSize - offset)) > 0)
                    offset += bytesRead;
                return buffer;
            }
        }

        /*
         * Compression
         */

        public static byte[] Compress(byte[] bytesIn)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Disposing the buffered stream flushes it and closes the gzip stream, which
                // writes the gzip trailer. ToArray therefore comes after this block, and
                // MemoryStream.ToArray still works once the stream is closed.
                using (var bufferedStream = new BufferedStream(new GZipStream(memoryStream,
                    CompressionMode.Compress), BufferSize))
                    bufferedStream.Write(bytesIn, 0, bytesIn.Length);
                return memoryStream.ToArray();
            }
        }

        public static byte[] Decompress(byte[] bytesIn)
        {
            using (var memoryStream = new MemoryStream(bytesIn))
            {
                using (var outputStream = new MemoryStream())
                {
                    using (var bufferedStream = new BufferedStream(
                        new GZipStream(memoryStream, CompressionMode.Decompress), BufferSize))
                        bufferedStream.CopyTo(outputStream);
                    return outputStream.ToArray();
                }
            }
        }

        /*
         *  Number conversion
         */
        
        public static short ShortFromBytes(byte[] bytes, int offset)
        {
            try
            {
                // Byte order follows the platform, as given by BitConverter.IsLittleEndian.
                return BitConverter.ToInt16(bytes, offset);
            }
            catch (Exception)
            {
                // Do nothing
            }
            // short.MaxValue signals failure, e.g. a null array or fewer than two bytes left after
            // offset.
            return short.MaxValue;
        }
    }
}
