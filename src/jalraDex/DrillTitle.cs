/*
 * Shows the recording activity's name in one label whose font, size, wrapping and margin follow
 * the layout type. Start sets the text, and UpdateLayout restyles it.
 */
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillTitle : DXStackLayout
    {
        private readonly DXLabel titleLbl;

        public DrillTitle()
        {
            titleLbl = new DXLabel
            {
                TextColor = TorvoVik.UI.DXStyle.Light4, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center
            };
            Add(titleLbl);
        }

        public void Start(Activity activity)
        {
            // The title comes straight from the activity's Name, so it changes only on the next
            // Start.
            titleLbl.Text = activity.Name;
        }

        /// <summary>
        /// The defaults are bold at 19, a single unwrapped line and a margin of 10 on each side.
        /// Landscape only switches to the regular font. Portrait drops to 16 and wraps up to two
        /// lines. Phone landscape sets word wrap at 16 but keeps one line, with a 5 margin. Phone
        /// portrait truncates the tail at 14 and stacks horizontally.
        /// </summary>
        public override void UpdateLayout(LayoutType type)
        {
            StackOrientation orient = StackOrientation.Vertical;
            double spacing = 0;
            double margin = 10;
            double ht = 19;
            DXLabel.FontType fontType = DXLabel.FontType.RobotoBold;
            LineBreakMode breakMode = LineBreakMode.NoWrap;
            int maxLines = 1;

            switch (type)
            {
                case LayoutType.Landscape:
                    fontType = DXLabel.FontType.Roboto;
                    break;
                case LayoutType.Portrait:
                    ht = 16;
                    breakMode = LineBreakMode.WordWrap;
                    maxLines = 2;
                    break;
                case LayoutType.MobileLandscape:
                    margin = 5;
                    ht = 16;
                    breakMode = LineBreakMode.WordWrap;
                    break;
                case LayoutType.MobilePortrait:
                    orient = StackOrientation.Horizontal;
                    spacing = 5;
                    margin = 5;
                    ht = 14;
                    breakMode = LineBreakMode.TailTruncation;
                    break;
            }

            Orientation = orient;
            Spacing = spacing;
            Margin = new Thickness(margin, 0);
            titleLbl.FontResource = fontType;
            titleLbl.FontSize = ht;
            titleLbl.LineBreakMode = breakMode;
            titleLbl.MaxLines = maxLines;
        }
    }
}
