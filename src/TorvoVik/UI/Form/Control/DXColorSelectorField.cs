/*
 * Form field that shows the chosen colour in a tappable swatch and opens a colour selector to
 * change it. The value is kept in SelectedValue as a nullable packed uint. SelectedColor converts
 * between that value and a Color, and both setter paths also repaint the inner swatch. A tap dims
 * the swatch and builds a new selector seeded with the current value; the selector's callbacks
 * report the change, store the colour and restore the opacity.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    public class DXColorSelectorField : DXFormControl
    {
        const double DefaultWd = 65;
        const double DefaultHt = 28;
        const double Border = 1;

        static readonly Color EmptyColor = DXStyle.Light1;

        readonly TorvoVik.UI.Container.DXContent swatch;
        readonly TorvoVik.UI.Container.DXContent swatchColor;
        TorvoVik.UI.Control.DXColorSelector colorSelector;

        bool hasWhite;

        public uint? SelectedValue { get; set; }

        public Color SelectedColor { get { return GetSelectedColor (); } set { SetSelectedColor (value); } }

        /// <summary>
        /// If a selector already exists, white is added to it at once; otherwise the flag is
        /// applied when the next tap builds a selector.
        /// </summary>
        public bool HasWhite { set { hasWhite = value; if (value && colorSelector != null) { colorSelector.AddWhite (); } } }

        Color Color { set { swatchColor.Color = value; } }

        public DXColorSelectorField () : base (false)
        {
            // The swatch is a dark frame around an inner colour box. The outer box is 65 + 2 = 67
            // wide and 28 + 2 = 30 high, and the inner box sits 1 unit in from the left and top.
            // That leaves 67 - 65 - 1 = 1 unit of frame on the right and 30 - 28 - 1 = 1 at the
            // bottom.
            double border = Border + Border;
            swatch = new TorvoVik.UI.Container.DXContent
            {
                Color = DXStyle.Dark1,
                Margin = new Thickness (Border, Border + Border, 0, 0),
                WidthRequest = DefaultWd + border,
                HeightRequest = DefaultHt + border,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Start
            };
            swatch.Tapped += OnSwatchTapped;

            swatchColor = new TorvoVik.UI.Container.DXContent
            {
                Color = DXStyle.Light2,
                WidthRequest = DefaultWd,
                HeightRequest = DefaultHt,
                Margin = new Thickness (Border, Border, 0, 0),
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Start
            };

            swatch.Content = swatchColor;
        }

        Color GetSelectedColor ()
        {
            // No value gives the empty colour, as the swatch shows. HasValue still always returns true.
            return SelectedValue != null ? Color.FromUint ((uint)SelectedValue) : EmptyColor;
        }

        void SetSelectedColor (Color color)
        {
            SelectedValue = Utils.DXUtils.ColorToUint (color);
            Color = color;
        }

        void SetSelectedValue (uint value)
        {
            SelectedValue = value;
            Color = Color.FromUint (value);
        }

        public override void Init ()
        {
            // Paints whatever SelectedValue held before Init, or the empty colour when it is null.
            Color = SelectedValue != null ? Color.FromUint ((uint)SelectedValue) : EmptyColor;

            AddControlRow (swatch, DefaultControlHt);
        }

        public override object GetObject ()
        {
            return SelectedValue;
        }

        public override void SetPlaceholder (bool focused)
        {
        }

        public override bool HasValue ()
        {
            return true;
        }

        public override bool IsValid ()
        {
            return true;
        }

        void OnSwatchTapped (object sender, MR.Gestures.TapEventArgs args)
        {
            OnFocus ();

            // The swatch stays dimmed while the selector is open; OnClosed sets it back to full
            // opacity.
            swatch.Opacity = 0.5;

            colorSelector = new TorvoVik.UI.Control.DXColorSelector
            {
                Selected = OnColorSelected,
                Closed = OnClosed
            };

            if (hasWhite)
            {
                colorSelector.AddWhite ();
            }

            // Selected after white is added, so a white value finds its bar.
            colorSelector.SelectedValue = SelectedValue;

            colorSelector.Show (swatch);
        }

        void OnColorSelected (uint color)
        {
            OnChange (true);
            SetSelectedValue (color);
            OnDone ();
        }

        void OnClosed ()
        {
            swatch.Opacity = 1;
        }
    }
}
