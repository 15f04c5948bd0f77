/*
 * Draws a filled circle with a centred label on top, used as a small count marker whose visibility
 * follows its text. Text and Color are bindable, and their change callbacks push new values
 * through the write-only CLR setters into the label and the circle; a text change also shows or
 * hides the badge. Size, FontSize, IsBold and AdjustX/AdjustY are only stored until Init runs.
 * Init must run after they are set: it clears the layout, applies them, and adds the circle before
 * the label.
 */
using System;
using Forms = Xamarin.Forms;
using TorvoVik.UI.Layout;

namespace TorvoVik.UI.Control.Badge
{
    public class DXNumberBadge : DXAbsoluteLayout
    {
        //============================================================================
        // member data

        public static readonly Forms.BindableProperty TextProperty = Forms.BindableProperty.Create(
                nameof(Text),
                typeof(string),
                typeof(DXNumberBadge),
                propertyChanged: new Forms.BindableProperty.BindingPropertyChangedDelegate(TextPropertyChanged),
                defaultValue: string.Empty,
                defaultBindingMode: Forms.BindingMode.OneWay);

        /// <summary>
        /// Changes reach the circle only through ColorPropertyChanged, which calls the Color setter
        /// below.
        /// </summary>
        public static readonly Forms.BindableProperty ColorProperty = Forms.BindableProperty.Create(
                nameof(Color),
                typeof(Forms.Color),
                typeof(DXNumberBadge),
                propertyChanged: new Forms.BindableProperty.BindingPropertyChangedDelegate(ColorPropertyChanged),
                defaultValue: DXStyle.Action,
                defaultBindingMode: Forms.BindingMode.OneWay);

        //============================================================================
        // member data

        private readonly DXFill circle;
        private readonly DXLabel label;

        /// <summary>
        /// The setter writes only the label. Setting Text from code does not go through
        /// TextProperty, so IsVisible stays as it is until Init runs.
        /// </summary>
        public string Text { set { this.label.Text = value; } }           // public for XAML

        /// <summary>
        /// Shows the integer as text, so 3 becomes "3". Like the Text setter, it leaves IsVisible
        /// unchanged.
        /// </summary>
        public int Number { set { this.label.Text = value.ToString(); } }

        public Forms.Color Color { set { this.circle.Color = value; } }

        public Forms.Color TextColor { set { this.label.TextColor = value; } }

        public double Size { get; set; }

        public double FontSize { get; set; }

        public bool IsBold { get; set; }

        public double AdjustX { get; set; }

        public double AdjustY { get; set; }


        //============================================================================
        // construction and initialization

        public DXNumberBadge() {

            this.Padding = 0;
            this.Horizontal = Forms.LayoutOptions.Start;
            this.Vertical = Forms.LayoutOptions.Start;

            // The circle starts in the bindable property's default colour, which a binding to an
            // equal value does not set again; Color or the bindable property change it.
            this.circle = new DXFill { Color = (Forms.Color)ColorProperty.DefaultValue };
            this.label = new DXLabel {
                Horizontal = Forms.LayoutOptions.Center,
                Vertical = Forms.LayoutOptions.Center
            };

            this.AdjustY = 0;
            this.IsBold = true;
        }

        public void Init() {
            this.Clear();

            // The circle's diameter comes from Size, which stays 0 unless it is set before Init.
            this.circle.Circle = this.Size;

            // AdjustX and AdjustY shift the text by its left and top margin; for example, AdjustY
            // 1 moves it one unit below centre.
            this.label.Margin = new Forms.Thickness(this.AdjustX, this.AdjustY, 0, 0);
            this.label.FontResource = this.IsBold ? DXLabel.FontType.RobotoBold : DXLabel.FontType.Roboto;
            this.label.FontSize = this.FontSize;

            this.SetFullBounds(circle);
            this.SetFullBounds(label);
            // Empty text hides the badge, as a bound empty string does.
            this.IsVisible = !string.IsNullOrEmpty(this.label.Text);

            // The circle is added first so that the label draws over it.
            this.Add(circle);
            this.Add(label);
        }

        //============================================================================
        // bindable properties

        // text change -- show/hide badge on text
        private static void TextPropertyChanged(  Forms.BindableObject bindable, Object oldValue,  Object newValue) {
            var badge = (DXNumberBadge) bindable;
            // A null new value stays null, so it both clears the label and hides the badge.
            string value = (newValue != null) ? newValue.ToString() : null;

            badge.Text = value;
            badge.IsVisible = !string.IsNullOrEmpty(value);
        }

        // color change
        private static void ColorPropertyChanged(  Forms.BindableObject bindable, Object oldValue,   Object newValue) {
            var badge = (DXNumberBadge) bindable;
            badge.Color = (Forms.Color)newValue;
        }
    }
}
