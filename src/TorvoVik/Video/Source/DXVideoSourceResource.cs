/*
 * Video source that names a resource path, held in a bindable Path property; FromResource is one
 * way to set it.
 */
using Xamarin.Forms;

namespace TorvoVik.Video.Source
{
    public class DXVideoSourceResource : DXVideoSource
    {
        public string Path
        {
            get => (string) GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        public static readonly BindableProperty PathProperty =
            BindableProperty.Create("Path", typeof(string), typeof(DXVideoSourceResource), null);
    }
}
