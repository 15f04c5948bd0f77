/*
 * Android side of DXDeviceInterface that reports screen and system bar sizes and sets bar colors
 * and the orientation lock. Init must be called first with the activity context, because the
 * screen-size methods read it and the setters cast it to Activity. Screen and status bar sizes are
 * returned in density-independent units, while GetNavBarHt returns raw pixels.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using TorvoVik.Utils;
using Xamarin.Forms.Platform.Android;

namespace TorvoVik.Droid.Utils
{
  public class DXDeviceInterface_Droid : DXDeviceInterface
  {
    private static Context mainContext;

    public static void Init(Context context)
    { mainContext = context; }

    public bool IsSimulator()
    { return false; }

    public double GetScreenWd()
    {
      DisplayMetrics metrics = mainContext.Resources.DisplayMetrics;
      double wdPixels = metrics.WidthPixels;
      var density = metrics.Density;

      // For example, 1080 pixels at a density of 2.625 gives about 411.4 units.
      return wdPixels / density;
    }

    public double GetScreenHt()
    {
      DisplayMetrics metrics = mainContext.Resources.DisplayMetrics;
      double htPixels = metrics.HeightPixels;
      var density = metrics.Density;

      return htPixels / density;
    }

    // Gets the height status bar in DIPS
    public double GetStatusBarHt()
    {
      // The bar heights come from the platform's named dimen resources through the application
      // context, not through mainContext.
      var resources = Android.App.Application.Context.Resources;
      int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
      double htPixels = resources.GetDimensionPixelSize(resourceId);
      double density = resources.DisplayMetrics.Density;

      return (htPixels / density);
    }

    public void SetStatusBarColor(Xamarin.Forms.Color color)
    { ((Activity) mainContext).Window.SetStatusBarColor(color.ToAndroid()); }

    public int GetNavBarHt()
    {
      if (HasNavBar())
      {
        var resources = Android.App.Application.Context.Resources;
        int resourceId = resources.GetIdentifier("navigation_bar_height", "dimen", "android");

        return resources.GetDimensionPixelSize(resourceId);
      }

      return 0;
    }

    private bool HasNavBar()
    {
      var resources = Android.App.Application.Context.Resources;
      int showNavBarId = resources.GetIdentifier("config_showNavigationBar", "bool", "android");

      // A resource id of zero means the platform has no such flag, which counts as having no
      // navigation bar.
      return showNavBarId > 0 && resources.GetBoolean(showNavBarId);
    }

    public void SetNavBarColor(Xamarin.Forms.Color color)
    { ((Activity) mainContext).Window.SetNavigationBarColor(color.ToAndroid()); }

    /// <summary>
    /// Locking always pins the screen to portrait; unlocking hands orientation back to the sensor.
    /// </summary>
    public void LockOrientation(bool locked)
    {
      ((Activity) mainContext).RequestedOrientation = locked
        ? ScreenOrientation.Portrait
        : ScreenOrientation.Sensor;
    }
  }
}
