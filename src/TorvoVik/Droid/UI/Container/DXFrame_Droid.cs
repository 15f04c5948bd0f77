/*
 * Android renderer for DXFrame that adds two things to the base AppCompat frame: a shadow
 * elevation, applied when an element attaches and whenever its Elevation property changes, and a
 * rounded border stroked after the base draw. Both cast the element to DXFrame, so the attached
 * element must be one.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AView = Android.Views.View;
using AndroidX.Core.View;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using XFrame = Xamarin.Forms.Frame;
using LP = Android.Views.ViewGroup.LayoutParams;
using TorvoVik.UI.Container;

namespace TorvoVik.Droid.UI.Container
{
  public class DXFrame_Droid : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
  {
    /// <summary>
    /// Kept so DrawBorder can convert the element's border width and corner radius into pixels.
    /// </summary>
    private readonly Context context;

    public DXFrame_Droid(Context context) : base(context)
    { this.context = context; }

    protected override void OnElementChanged(ElementChangedEventArgs<XFrame> e)
    {
      base.OnElementChanged(e);

      // Elevation is applied only when an element is attached, because UpdateElevation reads it.
      if (e.NewElement != null)
        UpdateElevation();
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged(sender, e);

      if (e.PropertyName == "Elevation")
        UpdateElevation();
    }

    // Calling ViewCompat.SetElevation isn't enough; use StateListAnimator instead
    private void UpdateElevation()
    {
      Control.StateListAnimator = new StateListAnimator();
      // The element's value is doubled and handed to SetElevation, which takes pixels, so an
      // Elevation of 3 gives 6 pixels.
      float elevation = (float) ((DXFrame) Element).Elevation*2;
      ViewCompat.SetElevation(this, elevation);
      ViewCompat.SetElevation(Control, elevation);
    }

    // https://stackoverflow.com/questions/39964694/can-you-create-a-rounded-corners-border-in-xamarin-forms
    public override void Draw(Canvas canvas)
    {
      // Base drawing runs first so that the border paints over the frame's content.
      base.Draw(canvas);
      DrawBorder(canvas, canvas.Width, canvas.Height);
    }

    private void DrawBorder(Canvas canvas, int width, int height)
    {
      double borderWidth = ((DXFrame) Element).BorderWidth;
      double radius = Element.CornerRadius;
      Xamarin.Forms.Color color = Element.BorderColor;

      // A width of zero or less draws no border at all.
      if (borderWidth > 0)
      {
        using (Paint paint = new Paint() { AntiAlias = true })
        using (Path path = new Path())
        using (Path.Direction direction = Path.Direction.Cw)
        using (Paint.Style style = Paint.Style.Stroke)
        using (RectF rect = new RectF(0, 0, width, height))
        {
          // Radius and stroke width are both converted to pixels.
          float radiusX = context.ToPixels(radius);
          float radiusY = context.ToPixels(radius);

          // The rectangle covers the whole canvas and the stroke is centered on the path, so half
          // of the stroke width falls outside the rectangle's edges.
          path.AddRoundRect(rect, radiusX, radiusY, direction);
          paint.StrokeWidth = context.ToPixels(borderWidth);
          paint.SetStyle(style);
          paint.Color = color.ToAndroid();
          canvas.DrawPath(path, paint);
        }
      }
    }
  }
}
