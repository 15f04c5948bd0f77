// Stand-in for Syncfusion.Pdf.Graphics (Syncfusion PDF library): colours, brushes, pens, fonts, text,
// images and shapes, drawn with PdfSharpCore's XGraphics in the page's client area (inside the margins).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf.Graphics
{
    public struct PdfColor
    {
        readonly byte r;
        readonly byte g;
        readonly byte b;

        public PdfColor(byte r, byte g, byte b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        internal XColor ToX() => XColor.FromArgb(r, g, b);

        public static implicit operator Color(PdfColor c) => new Color(255, c.r, c.g, c.b);

        /// <summary>
        /// The colour's alpha is dropped here, and converting back always gives full opacity (255),
        /// whereas Syncfusion's PdfColor keeps the alpha of the colour it is made from.
        /// </summary>
        public static implicit operator PdfColor(Color c) => new PdfColor(c.R, c.G, c.B);
    }

    public abstract class PdfBrush
    {
        internal abstract XBrush ToX();
        internal abstract XColor Color { get; }
    }

    public class PdfSolidBrush : PdfBrush
    {
        readonly PdfColor color;

        public PdfSolidBrush(PdfColor color)
        {
            this.color = color;
        }

        internal override XColor Color => color.ToX();

        internal override XBrush ToX() => new XSolidBrush(color.ToX());
    }

    public enum PdfLineJoin
    {
        Miter = 0
    }

    public class PdfPen
    {
        readonly XColor color;
        readonly float width;

        public PdfPen(PdfBrush brush, float width)
        {
            color = brush.Color;
            this.width = width;
        }

        public PdfPen(PdfColor color, float width)
        {
            this.color = color.ToX();
            this.width = width;
        }

        public PdfLineJoin LineJoin { get; set; }

        internal XPen ToX() => new XPen(color, width) { LineJoin = XLineJoin.Miter };
    }

    public class PdfMargins
    {
        public float Left { get; set; } = 40;
        public float Right { get; set; } = 40;
        public float Top { get; set; } = 40;
        public float Bottom { get; set; } = 40;
    }

    public abstract class PdfFont
    {
        internal abstract XFont Font { get; }

        internal float Height => (float)Font.GetHeight();
    }

    public class PdfTrueTypeFont : PdfFont
    {
        readonly XFont font;

        public PdfTrueTypeFont(Stream stream, float size)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            stream.Dispose();
            font = new XFont(FontStore.Add(bytes.ToArray()), size, XFontStyle.Regular, new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.Unicode));
        }

        internal override XFont Font => font;
    }

    /// <summary>Serves PdfSharpCore the font files given to PdfTrueTypeFont, each under a family name of its own.</summary>
    internal class FontStore : IFontResolver
    {
        static readonly Dictionary<string, byte[]> fonts = new Dictionary<string, byte[]>();
        static readonly Lazy<IFontResolver> system = new Lazy<IFontResolver>(() => new PdfSharpCore.Utils.FontResolver());
        static string first;

        static FontStore()
        {
            GlobalFontSettings.FontResolver = new FontStore();
        }

        internal static string Add(byte[] bytes)
        {
            var name = "ttf-" + Convert.ToHexString(SHA1.HashData(bytes)).Substring(0, 16).ToLowerInvariant();

            lock (fonts)
            {
                fonts[name] = bytes;
                first ??= name;
            }

            return name;
        }

        /// <summary>A font for text that was given none: the first font file given, else a system font.</summary>
        internal static XFont Default(float size)
        {
            return new XFont(first ?? system.Value.DefaultFontName, size, XFontStyle.Regular, new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.Unicode));
        }

        public string DefaultFontName => first ?? system.Value.DefaultFontName;

        public byte[] GetFont(string faceName)
        {
            lock (fonts)
            {
                return fonts.TryGetValue(faceName, out var bytes) ? bytes : system.Value.GetFont(faceName);
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            lock (fonts)
            {
                return fonts.ContainsKey(familyName) ? new FontResolverInfo(familyName) : system.Value.ResolveTypeface(familyName, isBold, isItalic);
            }
        }
    }

    public class PdfPath
    {
        internal readonly XGraphicsPath Path = new XGraphicsPath();

        public PdfPath()
        {
        }

        public void AddLine(float x1, float y1, float x2, float y2)
        {
            Path.AddLine(x1, y1, x2, y2);
        }

        public void CloseFigure()
        {
            Path.CloseFigure();
        }
    }

    public class PdfGraphics
    {
        readonly PdfPage page;
        XGraphics graphics;

        internal PdfGraphics(PdfPage page)
        {
            this.page = page;
        }

        /// <summary>The page's XGraphics, origin at the top left of the client area.</summary>
        internal XGraphics X
        {
            get
            {
                if (graphics == null)
                {
                    graphics = XGraphics.FromPdfPage(page.Native, XGraphicsPdfPageOptions.Append);
                    graphics.TranslateTransform(page.Margins.Left, page.Margins.Top);
                }

                return graphics;
            }
        }

        internal float ClientWidth => page.GetClientSize().Width;

        internal void Flush()
        {
            graphics?.Dispose();
            graphics = null;
        }

        public void DrawLine(PdfPen pen, PointF a, PointF b)
        {
            X.DrawLine(pen.ToX(), a.X, a.Y, b.X, b.Y);
        }

        public void DrawPath(PdfPen pen, PdfBrush brush, PdfPath path)
        {
            X.DrawPath(pen.ToX(), brush.ToX(), path.Path);
        }

        /// <summary>Splits text into lines that fit the width, breaking between words where it can.</summary>
        internal List<string> Wrap(string text, XFont font, double width)
        {
            var lines = new List<string>();

            foreach (var paragraph in (text ?? "").Replace("\r", "").Split('\n'))
            {
                var line = "";

                foreach (var word in paragraph.Split(' '))
                {
                    var next = line.Length == 0 ? word : line + " " + word;

                    if (line.Length > 0 && X.MeasureString(next, font).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = next;
                    }
                }

                lines.Add(line);
            }

            return lines;
        }
    }

    public enum PdfLayoutBreakType
    {
        FitColumnsToPage = 0
    }

    public enum PdfLayoutType
    {
        Paginate = 0
    }

    public class PdfLayoutFormat
    {
        public PdfLayoutBreakType Break { get; set; }
        public PdfLayoutType Layout { get; set; }
    }

    public class PdfLayoutResult
    {
        internal readonly PdfPage Page;

        internal PdfLayoutResult(PdfPage page, RectangleF bounds)
        {
            Page = page;
            Bounds = bounds;
        }

        public RectangleF Bounds { get; }
    }

    public abstract class PdfLayoutElement
    {
        public PdfLayoutResult Draw(PdfPage page, PointF location)
        {
            return Draw(page, location.X, location.Y);
        }

        public PdfLayoutResult Draw(PdfPage page, float x, float y)
        {
            return new PdfLayoutResult(page, Layout(page.Graphics, x, y));
        }

        internal abstract RectangleF Layout(PdfGraphics graphics, float x, float y);
    }

    public class PdfTextElement : PdfLayoutElement
    {
        readonly string text;
        readonly PdfFont font;
        readonly PdfBrush brush;

        public PdfTextElement(string text, PdfFont font, PdfBrush brush)
        {
            this.text = text;
            this.font = font;
            this.brush = brush;
        }

        internal override RectangleF Layout(PdfGraphics graphics, float x, float y)
        {
            var lines = graphics.Wrap(text, font.Font, graphics.ClientWidth - x);
            var height = font.Height;
            var widest = 0.0;

            for (var i = 0; i < lines.Count; i++)
            {
                graphics.X.DrawString(lines[i], font.Font, brush.ToX(), x, y + i * height, XStringFormats.TopLeft);
                widest = Math.Max(widest, graphics.X.MeasureString(lines[i], font.Font).Width);
            }

            return new RectangleF(x, y, (float)widest, lines.Count * height);
        }
    }

    public abstract class PdfImage : PdfLayoutElement
    {
    }

    public class PdfBitmap : PdfImage
    {
        readonly byte[] bytes;

        public PdfBitmap(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            stream.Dispose();
            bytes = copy.ToArray();
        }

        internal override RectangleF Layout(PdfGraphics graphics, float x, float y)
        {
            using (var image = XImage.FromStream(() => new MemoryStream(bytes)))
            {
                graphics.X.DrawImage(image, x, y, image.PointWidth, image.PointHeight);
                return new RectangleF(x, y, (float)image.PointWidth, (float)image.PointHeight);
            }
        }
    }

    public class PdfRectangle : PdfLayoutElement
    {
        readonly PdfBrush brush;
        readonly float width;
        readonly float height;

        public PdfRectangle(PdfBrush brush, float width, float height)
        {
            this.brush = brush;
            this.width = width;
            this.height = height;
        }

        internal override RectangleF Layout(PdfGraphics graphics, float x, float y)
        {
            graphics.X.DrawRectangle(brush.ToX(), x, y, width, height);
            return new RectangleF(x, y, width, height);
        }
    }

    public class PdfEllipse : PdfLayoutElement
    {
        readonly PdfBrush brush;
        readonly float width;
        readonly float height;

        public PdfEllipse(PdfBrush brush, float width, float height)
        {
            this.brush = brush;
            this.width = width;
            this.height = height;
        }

        internal override RectangleF Layout(PdfGraphics graphics, float x, float y)
        {
            graphics.X.DrawEllipse(brush.ToX(), x, y, width, height);
            return new RectangleF(x, y, width, height);
        }
    }
}
