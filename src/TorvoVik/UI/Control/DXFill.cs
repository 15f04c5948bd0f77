/*
 * A BoxView with write-only shortcuts for its size, corner radius and layout options.
 */
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  fill: base view
    ///////////////////////////////////////

    public class DXFill : BoxView
    {
        ///////////////////////////////////////
        //  properties
        ///////////////////////////////////////
        public double Square
        {
            set { WidthRequest = value; HeightRequest = value; }
        }

        public double Circle
        {
            // Circle sets a square of the given side and uses half of it as the corner radius. For
            // example, 40 gives a 40 by 40 box rounded into a circle of radius 20.
            set { Square = value; CornerRadius = value / 2; }
        }

        public LayoutOptions Horizontal { set { HorizontalOptions = value; } }
        public LayoutOptions Vertical { set { VerticalOptions = value; } }

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        public DXFill() { }
    }
}
