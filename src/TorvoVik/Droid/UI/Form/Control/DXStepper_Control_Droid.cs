/*
 * Android renderer for the Syncfusion SfNumericUpDown that walks the native control's direct
 * children. It gives each EditText a transparent, zero-stroke, square-cornered rectangle as its
 * background in place of its default one, and it removes the control's top and bottom padding.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Android;
using Android.Text;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using static Android.Widget.TextView;
using Xamarin.Forms.Platform.Android.AppCompat;
using Android.Graphics.Drawables;
using Syncfusion.SfNumericUpDown.XForms.Droid;
using Syncfusion.SfNumericUpDown.XForms;

namespace TorvoVik.Droid.UI.Form.Control
{
  class DXStepper_Control_Droid : SfNumericUpDownRenderer
  {
    protected override void OnElementChanged(ElementChangedEventArgs<SfNumericUpDown> args)
    {
      base.OnElementChanged(args);

      if (Control != null)
      {
        for (int i = 0; i < Control.ChildCount; ++i)
        {
          var child = Control.GetChildAt(i);

          // Only direct children are checked, so an EditText nested any deeper keeps its own
          // background.
          if (child is EditText edit)
          {
            GradientDrawable border = new GradientDrawable();
            border.SetShape(ShapeType.Rectangle);
            border.SetColor(Android.Graphics.Color.Transparent.ToArgb());
            border.SetCornerRadius(0);
            border.SetStroke(0, Android.Graphics.Color.Transparent);
            edit.Background = border;
            // The padding goes on the parent control, not on the edit, and gives the same result
            // however many EditTexts are found.
            Control.SetPadding(Control.PaddingLeft, 0, Control.PaddingRight, 0);
          }
        }
      }
    }
  }
}
