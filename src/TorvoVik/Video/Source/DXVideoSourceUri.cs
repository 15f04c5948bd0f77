/*
 * Video source that names a URI, held as a string in a bindable Uri property; FromUri is one way
 * to set it.
 */
using Xamarin.Forms;

namespace TorvoVik.Video.Source
{
    public class DXVideoSourceUri : DXVideoSource
    {
        public string Uri
        {
            get => (string) GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create("Uri", typeof(string), typeof(DXVideoSourceUri), null);
    }
}
