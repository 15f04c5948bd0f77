/*
 * Builds the image box of a form: a bordered image area with a help row (label and tooltip button)
 * beneath it, arranged per device and orientation. When the parent form is not read-only, a
 * touch-down inside the image area opens an image selector, created once and reused. When there is
 * no connection, a network error alert is shown instead. Picking an image hides the selector,
 * shows the image, rebuilds the layout, sets HasChanges and makes the parent form validate again.
 * UpdateLayout clears the grid before the base layout runs, and each orientation method then adds
 * its own rows, columns and children.
 */
using System.Threading.Tasks;
using TorvoVik.Data;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using MR.Gestures;
using Xamarin.Forms;
using Image = TorvoVik.UI.Control.Image.DXImageArea;

namespace TorvoVik.UI.Form
{
    // 
    // DXFormImage.cs (custom implementation for TorvoVik Android)
    // Responsible for rendering the image box in a form with a help label and button.
    //
    // Instance variables
    // - parent: DXForm
    // - imageArea: DXImageArea; the image display box
    // - helpLayout, helpLbl, helpBtn: help row shown below the image box
    // - imageSelector: DXImageSelector; picker for choosing a new image
    // - HasChanges (public) (get, private set): boolean; whether the image has changed
    //
    // Constructor parameters
    // - DXForm parent: the parent form to contain the image box
    //
    //
    public class DXFormImage : DXGridLayout
    {
        /// <summary>
        /// Read for IsReadOnly during construction, and asked to validate again after a new image
        /// is chosen.
        /// </summary>
        private readonly DXForm parent;
        private readonly Image imageArea;
        private readonly DXStackLayout helpLayout;
        private readonly DXLabel helpLbl;
        private readonly DXIconButton helpBtn;
        /// <summary>
        /// Created on the first qualifying tap, then shown again on later taps.
        /// </summary>
        private DXImageSelector imageSelector;

        public string DefaultIcon { set => imageArea.DefaultIcon = value; }
        /// <summary>
        /// Null falls back to Image.DefaultColor, which is applied to both the grid background and
        /// the image area.
        /// </summary>
        public Color? Color { set => SetColor(value); }
        /// <summary>
        /// Becomes true only after the user picks an image; nothing in this class resets it.
        /// </summary>
        public bool HasChanges { get; private set; }

        public DXFormImage(DXForm parent)
        {
            this.parent = parent;

            bool isTablet = DXDevice.IsTablet;

            Padding = 0;
            RowSpacing = 0;

            imageArea = new Image
            {
                BorderColor = DXStyle.Light4,
                BorderWidth = 2
            };

            // Gates both the help row and the tap handler.
            bool editable = !parent.IsReadOnly;

            helpLayout = new DXStackLayout
            {
                IsVisible = editable,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10),
                Spacing = 10,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Start
            };

            helpLbl = new DXLabel
            {
                Text = DXString.Get("form.image"),
                TextColor = DXStyle.Light4,
                FontResource = DXLabel.FontType.Roboto,
                Vertical = LayoutOptions.Center
            };

            helpBtn = new DXIconButton
            {
                Resource = "help_mobile",
                Size = isTablet ? 26 : 20,
                IconColor = DXStyle.Light4,
                IsSticky = true,
                ButtonTapped = OnHelpTapped,
                Vertical = LayoutOptions.Center
            };

            helpLayout.Add(helpLbl);
            helpLayout.Add(helpBtn);

            // The handler listens on the whole grid, and OnImageTapped filters out touches that
            // fall outside the image.
            if (editable)
            {
                Down += OnImageTapped;
            }

            HasChanges = false;
        }

        private void SetColor(Color? value)
        {
            Color color = value ?? Image.DefaultColor;

            BackgroundColor = color;
            imageArea.Color = color;
        }

        public void SetImage(byte[] bytes)
        {
            imageArea.SetImage(bytes);
        }

        private void SetImage(ImageSource source)
        {
            imageArea.SetImage(source);
        }

        public void SetImage(string url)
        {
            imageArea.SetImage(url);
        }

        public async Task<byte[]> GetImage()
        {
            return await imageArea.GetImage(Image.ImageSize, Image.ImageSize);
        }

        private void OnImageTapped(object sender, DownUpEventArgs args)
        {
            // Compares the touch centre with the image area's bounds within this grid, so touches
            // on the padding or the help row are ignored.
            if (imageArea.Bounds.Contains(args.Center))
            {
                if (DXData.HasConnection())
                {
                    imageSelector ??= new DXImageSelector { ImageSelected = OnImageSelected };

                    imageSelector.Show(imageArea);
                }
                else
                {
                    DXAlert.ShowNetworkError("net.err.image");
                }
            }
        }

        private void OnImageSelected(ImageSource source)
        {
            imageSelector.Hide();

            SetImage(source);
            // Rebuilds the grid now that the new image is in place.
            UpdateLayout(false);

            HasChanges = true;

            // Its return value is unused; the call is made so the form runs its checks again with
            // the changed image.
            parent.IsValid();
        }

        private void OnHelpTapped()
        {
            DXTooltip.Show(helpBtn, "form.image");
        }

        public override void UpdateLayout(LayoutType type)
        {
            // Without this, each layout pass would append its rows and columns to those added by
            // the previous pass.
            ClearAll();
            base.UpdateLayout(type);
        }

        protected override void Landscape()
        {
            const double PADDING = 24;

            helpLbl.FontSize = 17;

            // For example, with ScreenWd(true) at 1000: 1000 × 0.26 − 48 = 212 wide, and 212 × 3/4
            // = 159 high for the 4:3 image row.
            double size = DXDevice.ScreenWd(true) * 0.26 - (2 * PADDING);
            double height = size * 3 / 4;

            // A 76-unit top gap sits above the image, and the help row takes the remaining star
            // row below it.
            AddFixedRow(76);
            AddFixedRow(height);
            AddStarRow();

            AddFixedColumn(PADDING);
            AddStarColumn();
            AddFixedColumn(PADDING);

            Add(imageArea, 1, 1);
            Add(helpLayout, 1, 2);

            imageArea.SetSize(size, height, 0.7);
        }

        protected override void Portrait()
        {
            const double HELP_HEIGHT = 24;

            helpLbl.FontSize = DXDevice.IsTablet ? 17 : 13;

            // 250 − (24 + 27 + 15) = 184 high, and 184 × 4/3 ≈ 245.3 wide. The image sits in that
            // fixed column, centred between two star columns.
            double height = 250 - (HELP_HEIGHT + 27 + 15);
            double width = height * 4 / 3;

            AddFixedRow(HELP_HEIGHT);
            AddFixedRow(height);
            AddStarRow();

            AddStarColumn();
            AddFixedColumn(width);
            AddStarColumn();

            Add(imageArea, 1, 1);
            Add(helpLayout, 1, 2);

            imageArea.SetSize(width, height, 0.7);
        }

        protected override void MobileLandscape()
        {
            const double PADDING = 16;

            helpLayout.Spacing = 5;
            helpLbl.FontSize = 12;
            // The shorter label fits the narrower side panel.
            helpLbl.Resource = "form.image.short";

            // For example, at 800: 800 × 0.24 − 32 = 160 wide and 120 high, with a 50-unit top gap
            // instead of 76.
            double size = DXDevice.ScreenWd(true) * 0.24 - (2 * PADDING);
            double height = size * 3 / 4;

            AddFixedRow(50);
            AddFixedRow(height);
            AddStarRow();

            AddFixedColumn(PADDING);
            AddStarColumn();
            AddFixedColumn(PADDING);

            Add(imageArea, 1, 1);
            Add(helpLayout, 1, 2);

            imageArea.SetSize(size, height, 0.7);
        }

        protected override void MobilePortrait()
        {
            // Restores the spacing and label text that MobileLandscape may have changed. Portrait
            // then applies its own font size and grid.
            helpLayout.Spacing = 10;
            helpLbl.FontSize = 13;
            helpLbl.Resource = "form.image";

            Portrait();
        }
    }
}
