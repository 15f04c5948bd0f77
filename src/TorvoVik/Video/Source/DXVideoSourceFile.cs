/*
 * Video source that names a file, held in a bindable File property; FromFile is one way to set it.
 */
using Xamarin.Forms;

namespace TorvoVik.Video.Source
{
    public class DXVideoSourceFile : DXVideoSource
    {
        public string File
        {
            get => (string) GetValue(FileProperty);
            set => SetValue(FileProperty, value);
        }

        public static readonly BindableProperty FileProperty =
            BindableProperty.Create("File", typeof(string), typeof(DXVideoSourceFile), null);
    }
}
