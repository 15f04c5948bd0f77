/*
 * Stacks a bold title over a smaller subtitle inside a card, with an optional upper-case
 * supertitle line above them that is created only when first set. Setters write straight to the
 * labels, and spacing and padding differ between iOS and other platforms.
 */
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Card
{
    public class DXCardLabels : DXStackLayout
    {
        public DXLabel SuperTitleLbl { get; private set; }
        public DXLabel TitleLbl { get; private set; }
        public DXLabel SubTitleLbl { get; private set; }

        public string SuperTitle
        {
            set => SetSuperTitle(value);
        }

        public string Title
        {
            set => TitleLbl.Text = value;
        }

        public string SubTitle
        {
            set => SubTitleLbl.Text = value;
        }

        /// <summary>
        /// SuperTitleLbl exists only once SuperTitle has been set, so SuperTitleSize must be set
        /// after SuperTitle.
        /// </summary>
        public double SuperTitleSize
        {
            set => SuperTitleLbl.FontSize = value;
        }

        public double TitleSize
        {
            set => TitleLbl.FontSize = value;
        }

        public double SubTitleSize
        {
            set => SubTitleLbl.FontSize = value;
        }

        public DXCardLabels()
        {
            bool ios = DXDevice.IsIOS;

            BackgroundColor = DXStyle.Light2;
            Orientation = StackOrientation.Vertical;
            Padding = new Thickness(10, ios ? 10 : 5, 5, 10);
            Spacing = ios ? 5 : 1;

            TitleLbl = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 28,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Add(TitleLbl);

            SubTitleLbl = new DXLabel
            {
                TextColor = DXStyle.Dark4,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Add(SubTitleLbl);
        }

        private void SetSuperTitle(string value)
        {
            if (SuperTitleLbl == null)
            {
                AddSuperTitle();
            }

            // Null stays null; any other value is shown in upper case, so "home" becomes "HOME".
            SuperTitleLbl.Text = value?.ToUpper();
        }

        private void AddSuperTitle()
        {
            // Adding the third line replaces the platform spacing set in the constructor with 3.
            Spacing = 3;
            SuperTitleLbl = new DXLabel
            {
                TextColor = DXStyle.Dark4,
                FontSize = 12,
                FontResource = DXLabel.FontType.Roboto,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            // Index 0 puts it above the title, which was added first.
            Insert(0, SuperTitleLbl);
        }
    }
}
