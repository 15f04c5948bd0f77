/*
 * Paints a filled circle or rounded rectangle on a SkiaSharp canvas, then centres a line of text
 * over it. The shape can have a drop shadow and an outline. Each paint is a separate pass in that
 * order, so the outline overlays the fill and the text overlays both. Properties are read only
 * when painting, so Redraw is needed after changes.
 */
using TorvoVik.UI;
using TorvoVik.Utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;
using DXGraphics = TorvoVik.Utils.DXGraphics;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  shape
    ///////////////////////////////////////

    public class DXShape : SKCanvasView
    {
        public enum ShapeType { Circle, Rectangle }

        ///////////////////////////////////////
        //  constants
        ///////////////////////////////////////

        private static readonly SKColor ShadowColor = new SKColor(0, 0, 0, 75);

        private const float ShadowOffset = 2;
        private const float ShadowBlur = 1.5f;
        public const float ShadowPad = 5;

        ///////////////////////////////////////
        //  properties
        ///////////////////////////////////////

        // shape

        public ShapeType Shape { get; set; }
        public double Stroke { get; set; }
        public double CornerRadius { get; set; }
        public bool HasShadow { get; set; }

        public Color Color { get; set; }
        public Color StrokeColor { get; set; }

        // text

        public string Text { get; set; }
        public Color TextColor { get; set; }
        public DXGraphics.Font TextFont { get; set; }
        public double TextSize { get; set; }
        public double TextAdjustX { get; set; }
        public double TextAdjustY { get; set; }

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public DXShape()
        {
            PaintSurface += this.OnPaintSurface;
        }

        public void Redraw()
        {
            InvalidateSurface();
        }

        // called when the canvas paints
        void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (args.Surface == null) return;

            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();

            // compute drawing geometry
            var scale = (float)DXDevice.Scale;
            // Geometry below is in device-independent units.
            canvas.Scale(scale);

            var size = canvas.LocalClipBounds.Size;
            // A shadowed shape gives up 4 units at the right and bottom, otherwise 1. For example,
            // a 30-unit view draws in 26 by 26 or 29 by 29.
            var pad = HasShadow ? 4f : 1f;
            var wd = size.Width - pad;
            var ht = size.Height - pad;
            var centerX = wd / 2;
            var centerY = ht / 2;
            
            // draw shape

            using (var paint = new SKPaint())
            {
                if (HasShadow)
                {
                    var dropShadow = SKImageFilter.CreateDropShadow(ShadowOffset, ShadowOffset, ShadowBlur, ShadowBlur, ShadowColor);

                    paint.ImageFilter = dropShadow;
                }

                paint.Style = SKPaintStyle.Fill;
                paint.Color = Color.ToSKColor();
                paint.IsAntialias = true;

                switch (Shape)
                {
                    case ShapeType.Rectangle:
                        var radius = (float)CornerRadius;
                        canvas.DrawRoundRect(0, 0, wd, ht, radius, radius, paint);
                        break;

                    case ShapeType.Circle:
                        // The radius is half the drawing width, so the circle is sized by width
                        // whatever the height.
                        canvas.DrawCircle(centerX, centerY, centerX, paint);
                        break;
                }
            }

            // draw border

            if (Stroke > 0)
            {
                using (var paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Stroke;
                    // Skia centres the stroke on the outline, so half its width falls outside the
                    // fill edge.
                    paint.StrokeWidth = (float)Stroke;
                    paint.Color = StrokeColor.ToSKColor();
                    paint.IsAntialias = true;

                    switch (Shape)
                    {
                        case ShapeType.Rectangle:
                            var radius = (float)CornerRadius;
                            canvas.DrawRoundRect(0, 0, wd, ht, radius, radius, paint);
                            break;

                        case ShapeType.Circle:
                            canvas.DrawCircle(centerX, centerY, centerX, paint);
                            break;
                    }
                }
            }

            // draw text

            if (!string.IsNullOrEmpty(Text))
            {
                using (var paint = new SKPaint())
                {
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = TextColor.ToSKColor();
                    paint.Typeface = DXGraphics.GetFont(TextFont);
                    paint.TextSize = (float)TextSize;
                    paint.IsAntialias = true;
                    paint.FakeBoldText = false;

                    SKRect bounds = new SKRect();
                    // MeasureText gives bounds relative to the baseline origin, so subtracting
                    // their midpoint from the centre centres the text's inked box. For example,
                    // with bounds 0 to 20 wide, −10 to 0 high and centre (13, 13), the text is
                    // drawn at (3, 18).
                    paint.MeasureText(Text, ref bounds);
                    float x = centerX - bounds.MidX + (float)TextAdjustX;
                    float y = centerY - bounds.MidY + (float)TextAdjustY;
                    canvas.DrawText(Text, x, y, paint);
                }
            }
        }
    }
}
