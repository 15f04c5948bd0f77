/*
 * Draws a title label into a shared absolute layout, above a child control that subclasses place
 * below it. The caller's layout owns placement: the constructor adds the label, Layout sets its
 * bounds and Remove takes it out again. Subclasses extend SetVisible, SetDisabled, Remove and
 * Layout and call the base versions, so the title follows the child's state.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class ButtonBase
    {
        /// <summary>
        /// Vertical gap between the title and the child: 5 on iOS, 3 elsewhere.
        /// </summary>
        public static readonly double Spacing = DXDevice.IsIOS ? 5 : 3;

        protected readonly DXLabel titleLbl;
        protected readonly DXAbsoluteLayout layout;

        protected bool disabled;

        public string Title {
            set
            {
                // The value goes through DXString.Get before it is shown, so the getter returns
                // the displayed text, which need not equal what was assigned.
                titleLbl.Text = DXString.Get(value);
            }
            get
            {
                return titleLbl.Text;
            }
        }

        public double TitleSize
        {
            get { return titleLbl.FontSize; }
            set { titleLbl.FontSize = value; }
        }

        /// <summary>
        /// Title height is taken as the font size itself. With a 12-point title, ChildY is 12 +
        /// Spacing below the top.
        /// </summary>
        public double TitleHt
        {
            get { return TitleSize; }
        }

        public double ChildY
        {
            get { return TitleHt + Spacing; }
        }

        // Keep these public in case we need to change it dynamically.

        public bool IsVisible
        {
            set { SetVisible(value); }
        }

        public bool IsDisabled
        {
            set { SetDisabled(value); }
            get { return disabled; }
        }

        public double AdjustX { set; get; }

        public ButtonBase(DXAbsoluteLayout layout)
        {
            this.layout = layout;

            bool isTablet = DXDevice.IsTablet;

            titleLbl = new DXLabel
            {
                Padding = 0,
                Margin = 0,
                TextColor = DXStyle.Light1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = isTablet ? 12 : 10,
                AdjustY = -3,
                LineBreakMode = LineBreakMode.NoWrap,
                Horizontal = LayoutOptions.Center
            };
            layout.Add(titleLbl);
        }

        protected virtual void SetVisible(bool visible)
        {
            titleLbl.IsVisible = visible;
        }

        protected virtual void SetDisabled(bool disabled)
        {
            this.disabled = disabled;
            // Dimming to 30% opacity is the only visual change here; the flag is kept for the
            // IsDisabled getter.
            titleLbl.Opacity = disabled ? 0.3 : 1;
        }

        public virtual void Remove()
        {
            layout.Remove(titleLbl);
        }

        public virtual void Layout(double x, double y, double size)
        {
            // The label is inset by 2.5 plus AdjustX on each side. For x 10, size 60 and AdjustX 4
            // it starts at 16.5 with width 60 - 5 - 8 = 47.
            layout.SetBounds(titleLbl, x + 2.5 + AdjustX, y, size - 2 * 2.5 - 2 * AdjustX, TitleHt);
        }
    }
}
