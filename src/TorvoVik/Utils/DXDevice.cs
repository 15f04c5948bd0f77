using System;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace TorvoVik.Utils
{
  /// <summary>
  /// Screen size, layout type, safe areas and device flags. Sizes come from the platform's
  /// DXDeviceInterface, which the platform registers with the DependencyService.
  /// </summary>
  public static class DXDevice
  {
    // Long side from which a tablet counts as wide
    private const double WideHt = 1300;

    private static DXDeviceInterface device;

    public static void Init()
    { device = DependencyService.Get<DXDeviceInterface>(); }

    public static bool IsAndroid => Device.RuntimePlatform == Device.Android;
    public static bool IsIOS => Device.RuntimePlatform == Device.iOS;

    public static bool IsTablet => Device.Idiom == TargetIdiom.Tablet;
    public static bool IsMobile => !IsTablet;
    public static bool IsTabletWide => IsTablet && (Math.Max(ScreenWd(true), ScreenHt(true)) >= WideHt);

    public static double Scale => DeviceDisplay.MainDisplayInfo.Density;

    public static string Platform => DeviceInfo.Platform.ToString();
    public static string Idiom => DeviceInfo.Idiom.ToString();
    public static string Model => DeviceInfo.Model;
    public static string Manufacturer => DeviceInfo.Manufacturer;
    public static string Name => DeviceInfo.Name;
    public static string VersionString => DeviceInfo.VersionString;
    public static Version Version => DeviceInfo.Version;

    /// <summary>
    /// Full sizes include the system bars; the others leave out the status bar.
    /// </summary>
    public static double ScreenWd(bool full = false)
    { return device.GetScreenWd(); }

    public static double ScreenHt(bool full = false)
    { return full ? device.GetScreenHt() : device.GetScreenHt() - StatusBarHt(); }

    public static double StatusBarHt()
    { return device.GetStatusBarHt(); }

    public static bool IsLandscape()
    { return ScreenWd(true) > ScreenHt(true); }

    public static void LockOrientation(bool locked)
    { device.LockOrientation(locked); }

    public static LayoutType GetLayoutType(bool wide = false)
    {
      bool landscape = IsLandscape();

      if (IsMobile)
        return landscape ? LayoutType.MobileLandscape : LayoutType.MobilePortrait;

      if (wide && IsTabletWide)
        return landscape ? LayoutType.WideLandscape : LayoutType.WidePortrait;

      return landscape ? LayoutType.Landscape : LayoutType.Portrait;
    }

    /// <summary>
    /// Insets around notches and rounded corners; Android lays out inside them already.
    /// </summary>
    public static Thickness SafeArea()
    { return new Thickness(0); }

    public static Thickness SafeAreaTop()
    { return new Thickness(0, SafeArea().Top, 0, 0); }

    public static Thickness SafeAreaBottom()
    { return new Thickness(0, 0, 0, SafeArea().Bottom); }

    public static Thickness SafeAreaLR()
    { Thickness safe = SafeArea(); return new Thickness(safe.Left, 0, safe.Right, 0); }

    public static Thickness SafeAreaLRB()
    { Thickness safe = SafeArea(); return new Thickness(safe.Left, 0, safe.Right, safe.Bottom); }

    public static Thickness SafeAreaLTR()
    { Thickness safe = SafeArea(); return new Thickness(safe.Left, safe.Top, safe.Right, 0); }
  }
}
