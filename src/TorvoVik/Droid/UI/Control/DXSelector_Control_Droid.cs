/*
 * Android renderer for the Syncfusion SfComboBox that takes the top and bottom padding off the
 * inner edit text and centers its text vertically, while keeping the combo box's own left and
 * right padding.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Widget;
using static Android.Views.ViewGroup;
using static Android.Widget.RelativeLayout;
using Syncfusion.XForms.Buttons;
using Android.Graphics.Drawables;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Android.ComboBox;

using jalraDex.Droid;

namespace TorvoVik.Droid.UI.Control
{
  class DXSelector_Control_Droid : SfComboBoxRenderer
  {
    public DXSelector_Control_Droid(Context context) : base(context)
    {}

    protected override void OnElementChanged(ElementChangedEventArgs<SfComboBox> args)
    {
      base.OnElementChanged(args);

      // The styling is skipped when either the native control or its edit text has not been built
      // yet.
      if ((Control != null) && (Control.GetAutoEditText() != null))
      {
        Control.GetAutoEditText().SetPadding(Control.PaddingLeft, 0, Control.PaddingRight, 0);
        Control.GetAutoEditText().Gravity = Android.Views.GravityFlags.CenterVertical;
      }
    }
  }
}
