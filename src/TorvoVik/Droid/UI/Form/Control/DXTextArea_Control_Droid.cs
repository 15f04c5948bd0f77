/*
 * Android multiline editor renderer that clears the background, removes the vertical padding,
 * centers the text, and turns the keyboard's action button into Go with a label from the localized
 * string "form.done".
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Widget.TextView;
using Syncfusion.XForms.PopupLayout;
using TorvoVik.Utils;

namespace TorvoVik.Droid.UI.Form.Control
{
  class DXTextArea_Control_Droid : EditorRenderer
  {
    public DXTextArea_Control_Droid(Context context) : base(context)
    {}

    protected override void OnElementChanged(ElementChangedEventArgs<Editor> args)
    {
      base.OnElementChanged(args);

      if (Control != null)
      { 
        Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
        Control.SetPadding(Control.PaddingLeft, 0, Control.PaddingRight, 0);
        Control.Gravity = Android.Views.GravityFlags.Center;

        // ImeOptions is assigned first because the next line passes it in as the action id for the
        // label.
        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
        Control.SetImeActionLabel(DXString.Get("form.done"), Control.ImeOptions);
      }
    }
  }
}
