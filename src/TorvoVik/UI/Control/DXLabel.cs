/*
 * Extends the Forms label with setter shortcuts and a font choice that depends on the platform.
 * FontResource and Resource keep the chosen enum value or string key in private fields and push
 * the derived FontFamily or localized Text into the label. Reading them therefore returns what was
 * set, not the label's current font or text. GetFontFamily maps each FontType to the name the
 * current platform expects: a font name on iOS, and a file name with a family suffix after '#'
 * elsewhere.
 */
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  label
    ///////////////////////////////////////

    public class DXLabel : Xamarin.Forms.Label
    {
        ///////////////////////////////////////
        //  font types
        //
        //  FontAwesome font name on Android: "FontAwesome-Light.ttf#Font Awesome 5 Pro Light", "FontAwesome-Solid.ttf#Font Awesome 5 Pro Solid"
        //  FontAwesome font name on iOS:  "FontAwesome5Pro-Light", "FontAwesome5Pro-Solid"
        ///////////////////////////////////////

        public enum FontType { Roboto, RobotoBold, RobotoItalic, RobotoBoldItalic, RobotoCondensed, RobotoCondensedBold , RobotoMono, Oswald, OswaldBold, Digital7Mono, FontAwesomeLight, FontAwesomeSolid }

        ///////////////////////////////////////
        //  fontawesome
        ///////////////////////////////////////

        public static readonly string FontAwesome_Light = DXDevice.IsIOS ? "FontAwesome5Pro-Light" : "FontAwesome-Light.ttf";
        /// <summary>
        /// The Android value is only the file name. GetFontFamily adds the family part when it
        /// builds the full name.
        /// </summary>
        public static readonly string FontAwesome_Solid = DXDevice.IsIOS ? "FontAwesome5Pro-Solid" : "FontAwesome-Solid.ttf";

        ///////////////////////////////////////
        //  fields
        ///////////////////////////////////////

        private string ResourceProperty;
        private FontType FontResourceProperty;

        ///////////////////////////////////////
        //  properties
        ///////////////////////////////////////

        // library

        public LayoutOptions Horizontal { set { HorizontalOptions = value; } }
        public LayoutOptions Vertical { set { VerticalOptions = value; } }

        public TextAlignment HAlign { set { HorizontalTextAlignment = value; } }
        public TextAlignment VAlign { set { VerticalTextAlignment = value; } }
        
        /// <summary>
        /// Only Android applies this. It replaces the whole Margin, dropping any left, right or
        /// bottom value set earlier.
        /// </summary>
        public double AdjustY { set { if (DXDevice.IsAndroid) Margin = new Thickness(0, value, 0, 0); } }

        // common

        public bool IsDisabled { set { Opacity = value ? 0.3 : 1; } }

        public string Resource
        {
            get { return ResourceProperty; }
            // Text holds the lookup result for the key. Setting Text directly later leaves
            // Resource holding the old key.
            set { ResourceProperty = value; Text = DXString.Get(value); }
        }

        public FontType FontResource
        {
            get { return FontResourceProperty; }
            // Only the enum value is kept. The platform string is worked out again on every set.
            set { FontResourceProperty = value; FontFamily = GetFontFamily(value); }
        }

        public static string GetFontFamily(FontType type)
        {
            // Both switches list every FontType, so null comes back only for a value outside the
            // enum.
            if (DXDevice.IsIOS)
            {
                switch (type)
                {
                    case FontType.Roboto: return "Roboto";
                    case FontType.RobotoBold: return "Roboto-Bold";
                    case FontType.RobotoItalic: return "Roboto-Italic";
                    case FontType.RobotoBoldItalic: return "Roboto-BoldItalic";
                    case FontType.RobotoCondensed: return "Roboto Condensed";
                    case FontType.RobotoCondensedBold: return "RobotoCondensed-Bold";
                    case FontType.RobotoMono: return "RobotoMono-Regular";
                    case FontType.Oswald: return "Oswald";
                    case FontType.OswaldBold: return "Oswald-Medium";
                    case FontType.Digital7Mono: return "Digital-7Mono";
                    case FontType.FontAwesomeLight: return FontAwesome_Light;
                    case FontType.FontAwesomeSolid: return FontAwesome_Solid;
                }
            }
            else
            {
                switch (type)
                {
                    case FontType.Roboto: return "Roboto-Regular.ttf#Roboto Regular";
                    case FontType.RobotoBold: return "Roboto-Bold.ttf#Roboto Bold";
                    case FontType.RobotoItalic: return "Roboto-Italic.ttf#Roboto Italic";
                    case FontType.RobotoBoldItalic: return "Roboto-BoldItalic.ttf#Roboto Bold Italic";
                    case FontType.RobotoCondensed: return "RobotoCondensed-Regular.ttf#Roboto Condensed Regular";
                    case FontType.RobotoCondensedBold: return "RobotoCondensed-Bold.ttf#Roboto Condensed Bold";
                    case FontType.RobotoMono: return "RobotoMono-Regular.ttf#Roboto Mono Regular";
                    case FontType.Oswald: return "Oswald-Regular.ttf#Oswald Regular";
                    case FontType.OswaldBold: return "Oswald-Medium.ttf#Oswald Medium";
                    case FontType.Digital7Mono: return "digital-7 (mono).ttf#Digital-7 Mono";
                    case FontType.FontAwesomeLight: return FontAwesome_Light + "#Font Awesome 5 Pro Light";
                    case FontType.FontAwesomeSolid: return FontAwesome_Solid + "#Font Awesome 5 Pro Solid";
                }
            }

            return null;
        }

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public DXLabel() { LineBreakMode = LineBreakMode.NoWrap; }

        ///////////////////////////////////////
        //  interface
        ///////////////////////////////////////

        public void SetSize(double wd, double ht)
        {
            // Sets only the requested size. The layout may still give the label a different final
            // size.
            WidthRequest = wd;
            HeightRequest = ht;
        }

        public void SetMargin(double left, double top, double right, double bottom)
        {
            Margin = new Thickness(left, top, right, bottom);
        }

        public void SetPosition(LayoutOptions horizontal, LayoutOptions vertical)
        {
            // Goes through the setter-only properties above, which write HorizontalOptions and
            // VerticalOptions.
            Horizontal = horizontal;
            Vertical = vertical;
        }
    }
}
