// Stand-in for Xamarin.Essentials DeviceInfo: names the headless phone that this host plays.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Platform => Xamarin.Forms.Device.RuntimePlatform;
        public static string Idiom => Xamarin.Forms.Device.Idiom.ToString();
        public static string Model => "Headless";
        public static string Manufacturer => "Stubs";
        public static string Name => Environment.MachineName;
        public static Version Version => new Version(10, 0);
        public static string VersionString => Version.ToString();
    }
}
