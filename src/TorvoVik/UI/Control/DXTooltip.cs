/*
 * Shows help text in a popup next to a view, looking the text up by key in a table passed once to
 * Init. Each ShowText call builds a new label in a stack of fixed width. When no height is given,
 * it estimates one from the text. It also remembers the anchor view so that closing the popup can
 * reset an icon button.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Line = TorvoVik.UI.Control.DXLine;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  tooltip
    ///////////////////////////////////////

    public static class DXTooltip
    {
        public const double DefaultWd = 250;
        public const double DefaultHt = 0;

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public static void Init(Dictionary<string, string> table)
        {
            tooltipTable = table;
        }

        public static string Get(string key)
        {
            try
            {
                // A missing key yields null instead of an exception.
                return tooltipTable[key];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public static void Show(View view, string resource)
        {
            Show(view, resource, DefaultWd, DefaultHt);
        }

        public static void Show(View view, string resource, double wd, double ht)
        {
            // A key missing from the table shows the key itself, as DXString does.
            ShowText(view, Get(resource) ?? resource, wd, ht);
        }

        public static void ShowText(View view, string text)
        {
            ShowText(view, text, DefaultWd, DefaultHt);
        }

        public static void ShowText(View view, string text, double wd, double ht)
        {
            rootView = view;

            var layout = new DXStackLayout()
            {
                BackgroundColor = DXStyle.Light4,
                Padding = DXDevice.IsIOS ? 10 : new Thickness(10, 5, 10, 20)
            };

            var lines = DXUtils.Count(text, "\n");
            // Allows about 34 characters per line plus one line per newline. For example, 100
            // characters with one newline give 2 + 1 + 1 = 4 lines, so 64 units plus the vertical
            // padding (20 on iOS, 25 elsewhere).
            var estimatedLines = (text.Length / 34) + lines + 1;
            // A width or height of 0 means the default width or the estimated height.
            layout.WidthRequest = wd == 0 ? DefaultWd : wd;
            layout.HeightRequest = ht == 0 ? (estimatedLines * 16) + layout.Padding.VerticalThickness : ht;

            var label = new DXLabel()
            {
                Text = text,
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 14,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            layout.Add(label);

            new DXPopup(null, layout) { PopupClosed = OnPopupClosed }.ShowFromView(view);
        }

        private static void OnPopupClosed()
        {
            // Only the most recent anchor is kept, and only a DXIconButton anchor is reset.
            if (rootView is DXIconButton) (rootView as DXIconButton).Reset();
        }

        ///////////////////////////////////////
        //  fields
        ///////////////////////////////////////

        private static View rootView;

        private static Dictionary<string, string> tooltipTable;
    }
}
