/*
 * Android label renderer that turns off the native text view's vertical scrollbar once it exists
 * and leaves all other rendering to the base class.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TorvoVik.Droid.UI.Control
{
  public class DXLabel_Droid : LabelRenderer
  {
    public DXLabel_Droid(Android.Content.Context context) : base(context)
    {
    }

    protected override void OnElementChanged(ElementChangedEventArgs<Label> args)
    {
      base.OnElementChanged(args);

      if (Control != null)
        Control.VerticalScrollBarEnabled = false;
    }
  }
}
