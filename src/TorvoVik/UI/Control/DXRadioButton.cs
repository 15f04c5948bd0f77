/*
 * Round toggle drawn with SkiaSharp: a filled outer disc, an inner disc and an optional outline
 * ring, all sharing one centre. TurnOn stores the state, picks the inner and ring colours from
 * OnColor, OffColor and the fixed outer colour, and invalidates the canvas. OnPaintSurface then
 * draws with those stored colours. A tap flips the state unless IsDisabled is set, and reports Key
 * through TurnedOn.
 */
using System;
using TorvoVik.UI.Container;
using TorvoVik.Utils;
using MR.Gestures;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    public class DXRadioButton : DXContent
    {
        /// <summary>
        /// Raised on every enabled tap, whether the button turned on or off, with Key as the
        /// argument; setting IsOn does not raise it.
        /// </summary>
        public Action<string> TurnedOn { get; set; }
        public string Key { get; set; }
        public bool IsOn
        {
            get => isOn;
            set => TurnOn(value);
        }

        public bool IsDisabled { get; set; }
        public double Stroke { get; set; }
        public Color OnColor { get; set; }
        public Color OffColor { get; set; }

        private static readonly Color OuterColor = DXStyle.Light4;
        private const double InnerScale = 0.56f;

        private readonly SKCanvasView view;
        /// <summary>
        /// Set only by TurnOn, so these colours keep their defaults until IsOn is first assigned or
        /// the button is tapped. Changing OnColor or OffColor takes effect only on the next TurnOn.
        /// </summary>
        private Color innerColor;
        private Color strokeColor;
        private bool isOn;

        public DXRadioButton()
        {
            Padding = 2;
            Horizontal = LayoutOptions.Center;
            Vertical = LayoutOptions.Center;

            view = new SKCanvasView();
            Content = view;

            Stroke = 1;
            OffColor = DXStyle.Dark4;

            Tapped += OnTapped;
            view.PaintSurface += OnPaintSurface;
        }

        private void TurnOn(bool on)
        {
            isOn = on;
            // When off, the inner disc takes the outer colour and merges into it, leaving only the
            // ring in OffColor.
            innerColor = (on ? OnColor : OuterColor);
            strokeColor = (on ? OnColor : OffColor);
            Redraw();
        }

        public void Redraw()
        {
            view.InvalidateSurface();
        }

        private void OnTapped(object sender, TapEventArgs args)
        {
            if (IsDisabled) return;

            TurnOn(!isOn);
            TurnedOn?.Invoke(Key);
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            if (args.Surface == null) return;

            var canvas = args.Surface.Canvas;
            canvas.Clear();
            var scale = (float)DXDevice.Scale;
            // After this scale, the sizes below are in device-independent units.
            canvas.Scale(scale);

            var size = canvas.LocalClipBounds.Size;
            var mg = 2.0f;
            var norm = mg * 2;
            // The radius comes from the width only and keeps a 2-unit margin. For example, a
            // 24-wide canvas gives radius 10, centre (12, 12) and inner radius 10 * 0.56 = 5.6.
            var radius = (size.Width - norm) / 2;
            var xOffset = mg + radius;
            var yOffset = mg + radius;

            using (var outerPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = OuterColor.ToSKColor(),
                IsAntialias = true
            })
            {
                canvas.DrawCircle(xOffset, yOffset, radius, outerPaint);
            }

            using (var innerPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = innerColor.ToSKColor(),
                IsAntialias = true
            })
            {
                var innerRadius = (float)(radius * InnerScale);
                canvas.DrawCircle(xOffset, yOffset, innerRadius, innerPaint);
            }

            // A Stroke of 0 or less skips the ring; otherwise the ring is drawn on the outer
            // circle's edge.
            if (Stroke > 0)
            {
                var s = (float)(Stroke * scale);
                using (var strokePaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = s,
                    Color = strokeColor.ToSKColor(),
                    IsAntialias = true
                })
                {
                    canvas.DrawCircle(xOffset, yOffset, radius, strokePaint);
                }
            }
        }
    }
}
