/*
 * Android entry renderer that gives the native text field a transparent background and centered
 * text.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Graphics;

namespace TorvoVik.Droid.UI.Form.Control
{
  class DXTextField_Control_Droid : EntryRenderer
  {
    public DXTextField_Control_Droid(Context context) : base(context)
    {}

    protected override void OnElementChanged(ElementChangedEventArgs<Entry> args)
    {
      base.OnElementChanged(args);

      if (Control != null)
      {
        Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        // Unlike the picker renderers, this one also sets the left padding to zero; only the right
        // padding is kept.
        Control.SetPadding(0, 0, Control.PaddingRight, 0);
        Control.Gravity = Android.Views.GravityFlags.Center;
      }
    }
  }
}
