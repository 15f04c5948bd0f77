/*
 * Android time picker renderer that gives the native field a transparent background and no top or
 * bottom padding, and centers its text.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.OS;
using Java.Sql;
using static Android.Widget.TextView;

namespace TorvoVik.Droid.UI.Form.Control
{
  class DXTimePicker_Droid : TimePickerRenderer
  {
    public DXTimePicker_Droid(Context context) : base(context)
    {}

    protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> args)
    {
      base.OnElementChanged(args);

      if (Control != null)
      {
        Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        // The left and right padding come from the control itself; only the vertical padding is
        // set to zero.
        Control.SetPadding(Control.PaddingLeft, 0, Control.PaddingRight, 0);
        Control.Gravity = Android.Views.GravityFlags.Center;
      }
    }
  }
}
