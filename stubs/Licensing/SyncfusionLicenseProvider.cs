// Stand-in for Syncfusion.Licensing: takes the licence key and unlocks nothing.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        static string key;

        public static void RegisterLicense(string licenseKey)
        {
            key = licenseKey;
        }
    }
}
