/*
 * Shows a framed square area that shows an image when one is set and otherwise an icon. Both sit
 * in an absolute layout with full bounds, so each fills the frame, and whichever was added last
 * draws on top. The icon is rebuilt by SetIcon and restyled by Redraw from the area's colour and
 * icon settings. The image view is created on the first non-empty input and removed again on empty
 * input. Three bindable properties forward bound values into SetIcon, SetImage and Color, then
 * redraw.
 */
using System.Threading.Tasks;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.Image
{
    public class DXImageArea : Container.DXFrame
    {
        private readonly DXAbsoluteLayout layout;

        /// <summary>
        /// Null until SetIcon receives a non-null resource.
        /// </summary>
        private DXIcon icon;
        /// <summary>
        /// Null whenever no image is set; GetImage returns null in that case.
        /// </summary>
        private DXImage image;

        public const int ImageSize = 640;

        public static readonly Color DefaultColor = DXStyle.Action;

        /// <summary>
        /// Each property's change callback pushes the new value through the matching setter and
        /// then calls Redraw, so bound values follow the same path as direct calls.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(DefaultIcon), typeof(string), typeof(DXImageArea), string.Empty, BindingMode.TwoWay, propertyChanged: IconPropertyChanged);
        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create(nameof(ImageUrl), typeof(string), typeof(DXImageArea), string.Empty, BindingMode.TwoWay, propertyChanged: ImageUrlPropertyChanged);
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(DXImageArea), DXStyle.Action, BindingMode.TwoWay, propertyChanged: ColorPropertyChanged);

        /// <summary>
        /// These properties can only be set, and each setter calls a method directly rather than
        /// storing a value.
        /// </summary>
        public string DefaultIcon { set => SetIcon(value); }
        public string ImageUrl { set => SetImage(value); }

        public Color IconColor { get; set; }
        public double IconScale { get; set; }
        public Size IconAdjust { get; set; }


        public DXImageArea()
        {
            Padding = 0;

            layout = new DXAbsoluteLayout
            {
                Padding = 0
            };
            Content = layout;

            Color = DXStyle.Action;
            IconColor = DXStyle.Light4;
            IconScale = 0.85f;
        }


        public void Redraw()
        {
            // Redraw does nothing until an icon exists. IconScale is not reapplied here; it is
            // read only when SetIcon builds the icon.
            if (icon != null)
            {
                icon.Color = Color;
                icon.ClearColor = Color;
                icon.IconColor = IconColor;
                icon.Margin = new Thickness(IconAdjust.Width, IconAdjust.Height, 0, 0);
                icon.Redraw();
            }
        }

        public void SetSize(double wd, double ht, double iconScale = 1)
        {
            WidthRequest = wd;
            HeightRequest = ht;

            if (icon != null)
            {
                // The icon is sized to the shorter side, so a 200 × 120 area gives it 120.
                icon.Size = System.Math.Min(wd, ht);
                icon.Scale = iconScale;
                icon.Redraw();
            }
            if (image != null)
            {
                // The image is decoded at the area's size, not at its full resolution.
                image.DownsampleWidth = wd;
                image.DownsampleHeight = ht;
                // ios cachedimage control bug fix
                if (DXDevice.IsIOS)
                {
                    image.WidthRequest = wd;
                    image.HeightRequest = ht;
                }
            }
        }

        public void SetIcon(string resource)
        {
            // Each call replaces the icon in the layout with a new one.
            if (resource != null)
            {
                if (icon != null) layout.Remove(icon);
                // IconColor, IconScale and IconAdjust are read now, so later changes reach the
                // icon only through Redraw or another SetIcon.
                icon = new DXIcon
                {
                    Resource = resource,
                    IconColor = IconColor,
                    IconScale = IconScale,
                    Margin = new Thickness(IconAdjust.Width, IconAdjust.Height, 0, 0),
                    Horizontal = LayoutOptions.CenterAndExpand,
                    Vertical = LayoutOptions.CenterAndExpand
                };
                layout.SetFullBounds(icon);
                layout.Add(icon);
            }
        }

        public async Task<byte[]> GetImage(int width, int height)
        {
            if (image == null)
            {
                return null;
            }
            return await image.ToByteArray(width, height);
        }

        public void SetImage(byte[] bytes)
        {
            // Null and zero-length arrays both count as no image and remove the image view.
            bool hasImage = bytes != null && bytes.Length > 0;
            SetImage(hasImage);
            if (hasImage)
            {
                image.FromByteArray(bytes);
            }
        }

        public void SetImage(ImageSource source)
        {
            bool hasImage = source != null;
            SetImage(hasImage);
            if (hasImage)
            {
                image.FromSource(source);
            }
        }

        public void SetImage(string url)
        {
            bool hasImage = !string.IsNullOrEmpty(url);
            SetImage(hasImage);
            if (hasImage)
            {
                image.FromUrl(url);
            }
        }

        private void SetImage(bool hasImage)
        {
            if (hasImage)
            {
                // An existing image view is reused, and only its source changes.
                if (image == null)
                {
                    // AspectFill replaces DXImage's default AspectFit, so the image fills the
                    // whole area and may be cropped.
                    image = new DXImage
                    {
                        Color = Xamarin.Forms.Color.Transparent,
                        Aspect = Aspect.AspectFill
                    };
                    layout.SetFullBounds(image);
                    layout.Add(image);
                }
            }
            else
            {
                if (image != null)
                {
                    // Once the view is removed the icon beneath is visible again, and the field is
                    // nulled so GetImage returns null.
                    layout.Remove(image);
                    image = null;
                }
            }
        }


        #region Event Handlers

        /// <summary>
        /// A null icon value leaves the current icon in place, because SetIcon ignores null.
        /// </summary>
        private static void IconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DXImageArea).DefaultIcon = (string)newValue;
            (bindable as DXImageArea).Redraw();
        }

        private static void ImageUrlPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var area = bindable as DXImageArea;
            string value = (string)newValue;
            area.SetImage(value);
            area.Redraw();
        }

        private static void ColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var area = bindable as DXImageArea;
            Color value = (Color)newValue;
            area.Color = value;
            area.Redraw();
        }

        #endregion
    }
}
