/*
 * Drawing helpers over PDF pages. They convert app colors to PDF colors, load fonts and images
 * from app resources, and mostly return the bottom y of what they draw so callers can stack
 * content. DrawArrow shortens its line by endpoint radii so arrows can run between circles.
 */
using TorvoVik.Utils;
using System;
using Xamarin.Forms;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using SkiaSharp;
using Color = Syncfusion.Drawing.Color;
using PdfColor = Syncfusion.Pdf.Graphics.PdfColor;
using Point = Xamarin.Forms.Point;

namespace jalraDex
{
    public static class PDFUtils
    {
        public const string RegularFont = "Fonts/Roboto-Regular.ttf";
        public const string BoldFont = "Fonts/Roboto-Medium.ttf";
        public const string NumberFont = "Fonts/Oswald-Regular.ttf";

        public static float GetWidth(PdfPage page)
        {
            SizeF size = page.GetClientSize();
            return size.Width;
        }

        /// <summary>
        /// Xamarin channels are doubles from 0 to 1, scaled to bytes and truncated, so 0.5 becomes
        /// 127; alpha is dropped.
        /// </summary>
        public static PdfColor GetColor(Xamarin.Forms.Color color) =>
            new PdfColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));

        /// <summary>
        /// Converts through the SKColor's hex string into a Xamarin color.
        /// </summary>
        public static PdfColor GetColor(SKColor color) =>
            GetColor(Xamarin.Forms.Color.FromHex(color.ToString()));

        public static PdfBrush GetBrush(Xamarin.Forms.Color color) =>
            new PdfSolidBrush(GetColor(color));

        /// <summary>
        /// Opens the font resource and builds a new font object on every call.
        /// </summary>
        public static PdfFont GetFont(string font, float size) =>
            new PdfTrueTypeFont(DXResource.OpenFile(font), size);

        /// <summary>
        /// Draws a text, returns the bottom coordinate
        /// </summary>
        public static float DrawText(PdfPage page, string text, string font, float size, Color color, float x, float y)
        {
            PdfFont pdffont = GetFont(font, size);
            PdfBrush pdfbrush = new PdfSolidBrush(color);
            PdfTextElement pdftext = new PdfTextElement(text, pdffont, pdfbrush);
            PdfLayoutResult result = pdftext.Draw(page, new PointF(x, y));
            return result.Bounds.Bottom;
        }

        /// <summary>
        /// Draws an image, returns the bottom coordinate
        /// </summary>
        public static float DrawImage(PdfPage page, string file, float x, float y)
        {
            PdfImage pdfimage = new PdfBitmap(DXResource.OpenFile(file));
            PdfLayoutResult result = pdfimage.Draw(page, new PointF(x, y));
            return result.Bounds.Bottom;
        }

        /// <summary>
        /// Outlines a box with four filled strips, each weight thick: vertical strips at x and x+wd
        /// with height ht, and horizontal strips at y and y+ht with width wd+weight, so the
        /// bottom-right corner is covered. Example with x=0, y=0, wd=10, ht=5, weight=1: the
        /// verticals cover x 0–1 and 10–11, and the horizontals span x 0–11 at y 0 and 5. The
        /// return is y+ht, which leaves out the bottom strip's thickness.
        /// </summary>
        public static float DrawRectangle(PdfPage page, Color color, float weight, float x, float y, float wd, float ht)
        {
            PdfBrush brush = new PdfSolidBrush(color);
            PdfRectangle rect = new PdfRectangle(brush, weight, ht);
            rect.Draw(page, x, y);
            rect.Draw(page, x + wd, y);
            PdfRectangle rect2 = new PdfRectangle(brush, wd + weight, weight);
            rect2.Draw(page, x, y);
            rect2.Draw(page, x, y + ht);
            return y + ht;
        }

        public static float FillRectangle(PdfPage page, Color color, float x, float y, float wd, float ht)
        {
            PdfBrush brush = new PdfSolidBrush(color);
            PdfRectangle rect = new PdfRectangle(brush, wd, ht);
            PdfLayoutResult result = rect.Draw(page, x, y);
            return result.Bounds.Bottom;
        }

        /// <summary>
        /// The circle is centered on x,y, so the ellipse is drawn from its bounding box's top-left
        /// corner, one radius up and left.
        /// </summary>
        public static float FillCircle(PdfPage page, Color color, float x, float y, float radius)
        {
            PdfBrush brush = new PdfSolidBrush(color);
            float diameter = radius * 2;
            float xxp = x - radius;
            float yyp = y - radius;
            PdfEllipse ellipse = new PdfEllipse(brush, diameter, diameter);
            PdfLayoutResult result = ellipse.Draw(page, xxp, yyp);
            return result.Bounds.Bottom;
        }

        public static void DrawLine(PdfPage page, Color color, float weight, float x1, float y1, float x2, float y2)
        {
            PdfPen pen = new PdfPen(new PdfSolidBrush(color), weight);
            PointF p1 = new PointF(x1, y1);
            PointF p2 = new PointF(x2, y2);
            page.Graphics.DrawLine(pen, p1, p2);
        }

        public static void DrawArrow(PdfPage page, Color color, float weight, float x1, float y1, float x2, float y2, float size, float radius1, float radius2, float gap = 0, float min = 0)
        {
            // Moves the start point radius1 along the line toward the end, so the arrow starts on
            // the edge of a circle of that radius.
            if (radius1 > 0)
            {
                float ll = DXGraphics.Distance(x1, y1, x2, y2);
                x1 = x1 + radius1 * ((x2 - x1) / ll);
                y1 = y1 + radius1 * ((y2 - y1) / ll);
            }
            // Pulls the end point back toward the start by radius2 plus twice gap, leaving the tip
            // short of the target circle.
            if (radius2 > 0)
            {
                float ll = DXGraphics.Distance(x2, y2, x1, y1);
                float gap2 = gap * 2;
                x2 = x2 + (radius2 + gap2) * ((x1 - x2) / ll);
                y2 = y2 + (radius2 + gap2) * ((y1 - y2) / ll);
            }
            // After shortening, an arrow shorter than min is skipped entirely.
            if (min > 0)
            {
                float dist = DXGraphics.Distance(x1, y1, x2, y2);
                if (dist < min)  return;
            }
            DrawLine(page, color, weight, x1, y1, x2, y2);
            PdfPath path = new PdfPath();
            // The angle points from the tip back toward the start; the head's two corners lie size
            // away from the tip at 30 degrees on either side. Example: for a left-to-right arrow
            // the angle is pi, so the corners sit behind the tip at pi plus and minus pi/6.
            float angle = (float) Math.Atan2(y1 - y2, x1 - x2);
            float angle2 = (float)(Math.PI / 6);
            float x3 = (float)(x2 + size * Math.Cos(angle + angle2));
            float y3 = (float)(y2 + size * Math.Sin(angle + angle2));
            path.AddLine(x2, y2, x3, y3);
            float x4 = (float)(x2 + size * Math.Cos(angle - angle2));
            float y4 = (float) (y2 + size * Math.Sin(angle - angle2));
            path.AddLine(x3, y3, x4, y4);
            path.CloseFigure();
            // Miter joins keep the filled triangle's corners sharp.
            PdfPen pen = new PdfPen(color, weight) { LineJoin = PdfLineJoin.Miter };
            PdfBrush brush = new PdfSolidBrush(color);
            page.Graphics.DrawPath(pen, brush, path);
        }
    }
}
