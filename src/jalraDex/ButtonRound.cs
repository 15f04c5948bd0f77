/*
 * Builds a round, shadowed icon button with a title above it, both placed in the same absolute
 * layout. Most members pass settings and tap callbacks straight to the inner DXIconButton. The
 * overrides keep the title and the icon in step for visibility, disabling, removal and layout.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using System;
using Xamarin.Forms;

namespace jalraDex
{
    public class ButtonRound : ButtonBase
    {
        /// <summary>
        /// Fraction of the button that the icon fills.
        /// </summary>
        private const float Scale = 0.65f;

        private readonly DXIconButton iconBtn;

        public Action ButtonTapped
        {
            set { iconBtn.ButtonTapped = value; }
        }

        public Action ButtonPressed
        {
            set { iconBtn.ButtonPressed = value; }
        }

        public string Resource
        {
            set { iconBtn.Resource = value; }
        }

        public DXIcon.ShapeType Shape
        {
            set { iconBtn.Shape = value; }
        }

        public Color Color
        {
            set { iconBtn.Color = value; }
        }

        public Rectangle Bounds
        {
            get { return iconBtn.Bounds; }
        }

        public View View
        {
            get
            {
                return iconBtn;
            }
        }

        public double IconAdjustX
        {
            set { iconBtn.IconAdjustX = value; }
        }

        public double IconAdjustY
        {
            set { iconBtn.IconAdjustY = value; }
        }

        public bool IsSticky
        {
            set { iconBtn.IsSticky = value; }
        }

        public bool ShowTap
        {
            set { iconBtn.ShowTap = value; }
        }

        public ButtonRound(DXAbsoluteLayout layout) : base(layout)
        {
            // By default the button shows tap feedback and does not stay pressed; ShowTap and
            // IsSticky can change that later.
            iconBtn = new DXIconButton
            {
                Padding = 0,
                Margin = 0,
                Shape = DXIcon.ShapeType.Circle,
                CornerRadius = 4,
                HasShadow = true,
                IconColor = DXStyle.Light4,
                IconScale = Scale,
                ShowTap = true,
                IsSticky = false
            };

            layout.Add(iconBtn);
        }

        protected override void SetVisible(bool visible)
        {
            base.SetVisible(visible);

            iconBtn.IsVisible = visible;
        }

        protected override void SetDisabled(bool disabled)
        {
            base.SetDisabled(disabled);
            iconBtn.IsDisabled = disabled;
        }

        public void Reset()
        {
            // Only the icon button is reset; the title label is left as it is.
            iconBtn.Reset();
        }

        public override void Remove()
        {
            base.Remove();

            layout.Remove(iconBtn);
        }

        public override void Layout(double x, double y, double size)
        {
            base.Layout(x, y, size);

            // Same offset as ChildY. For example, a 12-point title on iOS (spacing 5) with y 100
            // puts the icon's top at 117. The icon is a size × size square whose left edge is x
            // itself, not inset like the title.
            double adjustedY = y + TitleHt + ButtonBase.Spacing;

            layout.SetBounds(iconBtn, x, adjustedY, size, size);
        }
    }
}
