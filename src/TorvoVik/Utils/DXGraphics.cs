using System;
using System.Collections.Generic;

using SkiaSharp;

namespace TorvoVik.Utils
{
  /// <summary>
  /// Typefaces for drawing text on canvases, loaded from the app's embedded font files.
  /// </summary>
  public static class DXGraphics
  {
    public enum Font
    {
      RobotoBold
    }

    private static readonly Dictionary<Font, string> files = new Dictionary<Font, string>
    {
      { Font.RobotoBold, "Fonts/Roboto-Bold.ttf" }
    };

    private static readonly Dictionary<Font, SKTypeface> fonts = new Dictionary<Font, SKTypeface>();

    public static void Init()
    {
      foreach (var file in files)
      {
        using var stream = DXResource.OpenFile(file.Value);
        // A font file that cannot be opened falls back to the default typeface, so text still
        // draws, just in the wrong face.
        fonts[file.Key] = stream == null ? SKTypeface.Default : SKTypeface.FromStream(stream);
      }
    }

    /// <summary>
    /// Before Init runs, or for a font with no loaded file, this returns the default typeface
    /// rather than failing.
    /// </summary>
    public static SKTypeface GetFont(Font font)
    { return fonts.TryGetValue(font, out SKTypeface typeface) ? typeface : SKTypeface.Default; }

    public static float Distance(float x1, float y1, float x2, float y2)
    { return (float)Math.Sqrt(((x2 - x1) * (x2 - x1)) + ((y2 - y1) * (y2 - y1))); }
  }
}
