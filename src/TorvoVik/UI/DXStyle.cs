/*
 * Holds the shared color palette as static read-only Xamarin.Forms colors, each parsed once from a
 * hex string. There are four dark and four light shades, action, positive, negative, neutral and
 * warning colors, five accents, and Transparent. Pages use these fields directly; DXCardPage, for
 * example, uses them for its background and its empty message.
 */
using System;
using TorvoVik.Utils;
using Xamarin.Forms;
using SkiaSharp;

namespace TorvoVik.UI;

public class DXStyle
{
    // jalraDex global color style
    public static readonly Color Transparent = Color.Transparent;
    public static readonly Color Dark1 = Color.FromHex("#07182A");
    public static readonly Color Dark2 = Color.FromHex("#2C3846");
    public static readonly Color Dark3 = Color.FromHex("#404B58");
    public static readonly Color Dark4 = Color.FromHex("#7C8590");
    public static readonly Color Light1 = Color.FromHex("#CCCCCC");
    public static readonly Color Light2 = Color.FromHex("#ECECEC");
    public static readonly Color Light3 = Color.FromHex("#F8F8F8");
    public static readonly Color Light4 = Color.FromHex("#FFFFFF");
    public static readonly Color Action = Color.FromHex("#2196F3");
    public static readonly Color Positive = Color.FromHex("#00BFA5");
    public static readonly Color Negative = Color.FromHex("#FE2C54");
    /// <summary>
    /// Uses the same value as Dark2.
    /// </summary>
    public static readonly Color Neutral = Color.FromHex("#2C3846");
    public static readonly Color Warn = Color.FromHex("#ED7009");
    public static readonly Color Accent1 = Color.FromHex("#D6F2FF");
    public static readonly Color Accent2 = Color.FromHex("#E4FDF9");
    public static readonly Color Accent3 = Color.FromHex("#F86E89");
    public static readonly Color Accent4 = Color.FromHex("#855AE2");
    public static readonly Color Accent5 = Color.FromHex("#FFAB00");
}
