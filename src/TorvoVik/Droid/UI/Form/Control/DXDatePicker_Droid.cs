/*
 * Android date picker renderer that gives the native field a transparent background and no top or
 * bottom padding, and centers its text.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using static Android.Widget.TextView;

namespace TorvoVik.Droid.UI.Form.Control
{
  class DXDatePicker_Droid : DatePickerRenderer
  {
    public DXDatePicker_Droid(Context context) : base(context)
    {}

    protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> args)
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
