/*
 * A horizontal BoxView rule whose Thickness is its requested height.
 */
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  line
    ///////////////////////////////////////

    public class DXLine : BoxView
    {
        ///////////////////////////////////////
        //  properties
        ///////////////////////////////////////

        public LayoutOptions Horizontal { set { HorizontalOptions = value; } }
        public LayoutOptions Vertical { set { VerticalOptions = value; } }

        public double Thickness { get { return HeightRequest; } set { HeightRequest = value; } }

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public DXLine()
        {
            // By default the line starts at the left and expands across spare width. It is 2 units
            // tall, Dark2 in color, with square corners.
            HorizontalOptions = LayoutOptions.StartAndExpand;
            VerticalOptions = LayoutOptions.Start;

            CornerRadius = 0;
            Thickness = 2;
            Color = DXStyle.Dark2;
        }
    }
}
