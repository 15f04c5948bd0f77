// Stand-in for SkiaSharp.Extended.Svg: SKSvg hands the SVG on to the Svg.Skia package, which draws it as an SKPicture.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        readonly global::Svg.Skia.SKSvg svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture => svg.Picture;

        public SKPicture Load(Stream stream)
        {
            return svg.Load(stream);
        }
    }
}
