/*
 * Draws an icon on a SkiaSharp canvas in two passes. First comes an optional filled circle or
 * rounded rectangle, with an optional drop shadow. Then an SVG loaded from the embedded resources
 * is scaled to fit the view. Properties are plain values read only at paint time, so a caller
 * needs Redraw after changing them. Drawing is in device-independent units after the canvas is
 * scaled by the device scale, and ShadowPadding plus one unit is held back at the right and bottom
 * for the shadow.
 */
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using System;
using System.IO;
using Xamarin.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  icon
    ///////////////////////////////////////

    public class DXIcon : SKCanvasView
    {
        public enum ShapeType { None, Circle, Rectangle }

        ///////////////////////////////////////
        //  constants
        ///////////////////////////////////////

        private static readonly SKColor ShadowColor = new SKColor(0, 0, 0, 70);

        private const float ShadowOffset = 2;
        private const float ShadowBlur = 1.5f;
        /// <summary>
        /// Width and height each lose this plus one unit. For example, a 40-unit view draws its
        /// shape in a 34 by 34 area.
        /// </summary>
        private const float ShadowPadding = 5;

        ///////////////////////////////////////
        //  properties
        ///////////////////////////////////////

        public LayoutOptions Horizontal { set { HorizontalOptions = value; } }
        public LayoutOptions Vertical { set { VerticalOptions = value; } }
        public double Size { set { WidthRequest = value; HeightRequest = value; } }

        // shape

        public ShapeType Shape { get; set; }
        public bool HasShape { get { return Shape != ShapeType.None; } }
        
        public double CornerRadius { get; set; }
        public bool HasShadow { get; set; }

        public Color Color { get; set; }
        public Color ClearColor { get; set; }

        // resource

        public string Resource { get; set; }
        public Color IconColor { get; set; }
        public double IconScale { get; set; }
        public double IconAdjustX { get; set; }
        public double IconAdjustY { get; set; }

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public DXIcon()
        {
            PaintSurface += OnPaintSurface;
            // A transparent clear color and an icon scale of 1 mean the icon fills the view over
            // no background unless changed.
            ClearColor = DXStyle.Transparent;
            IconScale = 1;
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
            canvas.Clear(ClearColor.ToSKColor());

            // compute drawing geometry
            var paintScale = (float)DXDevice.Scale;
            // After this call LocalClipBounds is in device-independent units, while args.Info
            // below stays in pixels.
            canvas.Scale(paintScale);

            var size = canvas.LocalClipBounds.Size;
            var wd = size.Width - ShadowPadding - 1;
            var ht = size.Height - ShadowPadding - 1;
            var centerX = wd / 2;
            var centerY = ht / 2;

            // draw shape

            using (var paint = new SKPaint())
            {
                if (HasShadow)
                {
                    // With a shadow, the SrcIn blend filter tints the drawn shape with Color
                    // before the drop shadow is added.
                    var colorFilter = SKColorFilter.CreateBlendMode(Color.ToSKColor(), SKBlendMode.SrcIn);
                    var dropShadow = SKImageFilter.CreateDropShadow(ShadowOffset, ShadowOffset, ShadowBlur, ShadowBlur, ShadowColor);

                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = Color.ToSKColor();
                    paint.ColorFilter = colorFilter;
                    paint.ImageFilter = dropShadow;
                    paint.IsAntialias = true;
                }
                else
                {
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = Color.ToSKColor();
                    paint.IsAntialias = true;
                }

                // The circle radius comes from the width only. With a 40-unit view it is 17,
                // centred at (17, 17).
                float paintRad = wd / 2;

                switch (Shape)
                {
                    case ShapeType.Rectangle:
                        var radius = (float)CornerRadius;
                        canvas.DrawRoundRect(0, 0, wd, ht, radius, radius, paint);
                        break;

                    case ShapeType.Circle:
                        canvas.DrawCircle(centerX, centerY, paintRad, paint);
                        break;
                }
            }

            // draw icon

            if (!string.IsNullOrEmpty(Resource))
            {
                string path = DXResource.Path + ".Icons." + Resource + ".svg";
                using Stream stream = DXResource.Assembly.GetManifestResourceStream(path);

                var svg = new SKSvg();
                svg.Load(stream);

                using (var paint = new SKPaint())
                {
                    // A transparent IconColor keeps the SVG's own colors. Any other color replaces
                    // them through SrcIn.
                    if (this.IconColor != Color.Transparent)
                    {
                        paint.ColorFilter = SKColorFilter.CreateBlendMode(IconColor.ToSKColor(), SKBlendMode.SrcIn);
                    }

                    SKImageInfo info = args.Info;
                    SKRect bounds = svg.Picture.CullRect;

                    float scalei = Math.Min(info.Width, info.Height);
                    float scalep = Math.Max(bounds.Width, bounds.Height);
                    float ratio = (float)IconScale;
                    // The view's shorter pixel side is divided by the SVG's longer side,
                    // multiplied by IconScale and divided back by the device scale. For example, a
                    // 40-unit view at scale 2 is 80 pixels, so a 24-unit SVG gets 80 / 24 / 2 ≈
                    // 1.67 and spans 40 units.
                    float scale = (scalei / scalep) * ratio / paintScale;

                    SKMatrix matrix = SKMatrix.CreateScale(scale, scale);
                    float adj = ShadowPadding / 2;
                    // The offset centres a scaled-down icon in the shape area, shifts it up and
                    // left by half the padding, then adds the manual adjustment. For example, with
                    // wd 34 and IconScale 0.5 it is floor((17 − 2.5) / 2) = 7.
                    matrix.TransX = (float)(Math.Floor(((1 - ratio) * wd - adj) / 2) + IconAdjustX);
                    matrix.TransY = (float)(Math.Floor(((1 - ratio) * ht - adj) / 2) + IconAdjustY);

                    canvas.DrawPicture(svg.Picture, ref matrix, paint);
                }
            }
        }
    }
}
