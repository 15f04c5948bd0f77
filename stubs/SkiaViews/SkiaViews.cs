// Stand-in for SkiaSharp.Views.Forms: SKCanvasView is a Xamarin.Forms View that paints through a real SkiaSharp
// surface of its size in pixels whenever it is invalidated or resized.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        bool pending;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>Asks for a repaint; it happens once on the main loop, however often this is called before.</summary>
        public void InvalidateSurface()
        {
            if (pending)
            {
                return;
            }
            pending = true;
            Device.BeginInvokeOnMainThread(Paint);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        void Paint()
        {
            pending = false;
            var scale = Device.Info?.ScalingFactor ?? 1;
            var info = new SKImageInfo((int)Math.Round(Width * scale), (int)Math.Round(Height * scale));
            if (info.Width <= 0 || info.Height <= 0)
            {
                return;
            }
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
            }
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor(Byte(color.R), Byte(color.G), Byte(color.B), Byte(color.A));
        }

        // Color.Default has -1 components; they come out as 0.
        static byte Byte(double component)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, component)) * 255);
        }
    }
}
