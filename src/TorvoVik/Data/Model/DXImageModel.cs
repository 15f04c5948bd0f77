/*
 * Extends a model with an image kept in cloud storage, located by the model's collection key and
 * UniqueId. ImageUrl is treated as a storage path. Delete removes the stored file before the
 * document, and ClearCache drops the image from the FFImageLoading caches by its absolute URL.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Cache;

namespace TorvoVik.Data.Model;

public class DXImageModel : DXModel
{
    // Constants
    public const string ContentType = "image/jpeg";
    public const string FileExt = "jpg";
    
    private const string Slash = "/";
    private const string EscapedSlash = "%2F";
    /// <summary>
    /// Read from the environment on every access, with a fixed default. It has to end in a slash,
    /// because the escaped path is appended directly.
    /// </summary>
    private static string StoragePath => Environment.GetEnvironmentVariable("JALRADEX_STORAGE_URL") ?? "https://firebasestorage.googleapis.com/v0/b/YOUR_PROJECT_ID.appspot.com/o/";
    private const string StorageParams = "?alt=media";

    // Properties
    public string ImageUrl { get; set; }
    
    // CONSTRUCTOR /////////////////////////////////////////////////////////////

    public DXImageModel() {}

    // DELETE //////////////////////////////////////////////////////////////////

    public override async Task Delete(bool remove = false)
    {
        // The image is removed first. The remove flag is not passed on, so base.Delete runs with
        // its default.
        await DeleteImage();
        await base.Delete();
    }

    private async Task DeleteImage()
    {
        // Deletes only when an image was set. The location is rebuilt from the collection key and
        // id instead of being read from ImageUrl.
        if (ImageUrl is not null)
        {
            var imageUrl = DXData.CreateUrl(BaseCollectionKey, UniqueId, FileExt);
            await DXData.DeleteStorage(imageUrl);
        }
    }

    // UTILITY /////////////////////////////////////////////////////////////////

    public static string GetAbsoluteUrl(string path)
    {
        // Slashes are escaped so the whole path is one object name. For example, player/abc.jpg
        // becomes player%2Fabc.jpg before the prefix and ?alt=media are added.
        var urlPath = path.Replace(Slash, EscapedSlash);
        return new Uri(StoragePath + urlPath + StorageParams).ToString();
    }

    public static string GetRelativeUrl(DXImageModel model)
    {
        // The collection key is lowercased. For example, key Player with id abc gives
        // player/abc.jpg.
        var modelType = model.BaseCollectionKey.ToLower();
        var modelId = model.UniqueId;
        return modelType + Slash + modelId + "." + FileExt;
    }

    public async Task ClearCache()
    {
        if (ImageUrl is not null)
        {
            var imageUrl = GetAbsoluteUrl(ImageUrl);
            await ImageService.Instance.InvalidateCacheEntryAsync(imageUrl, CacheType.All, true);
        }
    }
}
