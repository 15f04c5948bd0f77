// Stand-in for Syncfusion.Drawing (Syncfusion PDF library): the point, size, rectangle and colour
// values that the PDF stand-in hands on to PdfSharpCore.
namespace Syncfusion.Drawing
{
    public struct Color
    {
        internal readonly byte A;
        internal readonly byte R;
        internal readonly byte G;
        internal readonly byte B;

        internal Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }
    }

    public struct PointF
    {
        internal readonly float X;
        internal readonly float Y;

        /// <summary>
        /// X and Y are internal here, so code outside this assembly can't read them back, unlike
        /// Syncfusion's PointF, which has public X and Y properties.
        /// </summary>
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct SizeF
    {
        public float Width { get; }
        public float Height { get; }

        internal SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct RectangleF
    {
        internal readonly float X;
        internal readonly float Y;
        internal readonly float Width;
        internal readonly float Height;

        internal RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float Bottom => Y + Height;
    }
}
