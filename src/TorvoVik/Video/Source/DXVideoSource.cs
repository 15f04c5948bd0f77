/*
 * Base for the kinds of video source the player accepts. Its factory methods each build one
 * subclass from a string: a URI, a file name or a resource path.
 */
using Xamarin.Forms;

namespace TorvoVik.Video.Source
{
    public abstract class DXVideoSource : Element
    {
        public const string FileScheme = "file";

        public static DXVideoSource FromUri(string uri)
        {
            return new DXVideoSourceUri {Uri = uri};
        }

        public static DXVideoSource FromFile(string file)
        {
            return new DXVideoSourceFile {File = file};
        }

        public static DXVideoSource FromResource(string path)
        {
            return new DXVideoSourceResource {Path = path};
        }
    }
}
