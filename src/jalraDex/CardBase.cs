using System;

using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;

namespace jalraDex
{
    /// <summary>
    /// What the small and large item cards share: the image or default icon, the titles, and the
    /// row of Analyze and Edit buttons. Each card places them in its own layout.
    /// </summary>
    public abstract class CardBase : DXCard
    {
        /// <summary>
        /// Both buttons get this width.
        /// </summary>
        private const double BtnWd = 80;

        protected readonly DXImageArea imageArea;
        protected readonly DXCardLabels labels;
        protected readonly DXStackLayout buttons;

        private readonly DXButton analyzeBtn;
        private readonly DXButton editBtn;

        private string defaultIcon;
        private Color imageColor;
        private bool hasAnalyze;
        private bool analyzeEnabled;
        private bool editEnabled;

        #region Properties

        public string DefaultIcon { get => defaultIcon; set => SetIcon(value); }
        public string ImageUrl { set => imageArea.SetImage(value); }
        public Color ImageColor { get => imageColor; set => SetImageColor(value); }

        public string SuperTitle { set => labels.SuperTitle = value; }

        public bool HasAnalyze { get => hasAnalyze; set { hasAnalyze = value; analyzeBtn.IsVisible = value; } }
        public bool IsAnalyzeEnabled { get => analyzeEnabled; set { analyzeEnabled = value; analyzeBtn.IsDisabled = !value; } }
        public bool IsEditEnabled { get => editEnabled; set { editEnabled = value; editBtn.IsDisabled = !value; } }

        public Action<DXCard> AnalyzeTapped { get; set; }
        public Action<DXCard> EditTapped { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// buttonPadding is the space at the left and right ends of the button row.
        /// </summary>
        protected CardBase(double buttonPadding)
        {
            Padding = 0;
            layout.RowSpacing = 0;
            layout.ColumnSpacing = 0;

            imageArea = new DXImageArea();

            labels = new DXCardLabels();
            // The subtitle uses the regular face.
            labels.SubTitleLbl.FontResource = TorvoVik.UI.Control.DXLabel.FontType.Roboto;

            // The row is built here but not placed; each card adds it to its own layout.
            buttons = new DXStackLayout
            {
                BackgroundColor = DXStyle.Light2,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                Padding = new Thickness(buttonPadding, 0),
                Horizontal = LayoutOptions.FillAndExpand,
                Vertical = LayoutOptions.FillAndExpand
            };

            // IsSticky keeps the button pressed after a tap until Reset releases it.
            analyzeBtn = new DXButton
            {
                Resource = "card.analyze",
                Type = DXButton.ButtonType.Action,
                ButtonWd = BtnWd,
                IsSticky = true,
                ButtonTapped = OnAnalyzeTapped
            };
            buttons.Add(analyzeBtn);

            editBtn = new DXButton
            {
                Resource = "card.edit",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = BtnWd,
                IsSticky = true,
                ButtonTapped = OnEditTapped
            };
            buttons.Add(editBtn);
        }

        #endregion

        #region Methods

        private void SetIcon(string value)
        {
            defaultIcon = value;
            imageArea.DefaultIcon = value;
            // The image area is redrawn at once, so a new icon or color shows without another
            // layout pass.
            imageArea.Redraw();
        }

        private void SetImageColor(Color value)
        {
            imageColor = value;
            imageArea.Color = value;
            imageArea.Redraw();
        }

        /// <summary>
        /// Taps on the button row belong to the buttons, so they never open the card's item.
        /// </summary>
        protected override bool IsChildBounds(Point point)
        {
            return buttons.Bounds.Contains(point);
        }

        public override void Reset()
        {
            // The card's own reset runs before the buttons are released.
            base.Reset();

            // Analyze and Edit stay pressed until the page resets its cards
            analyzeBtn.Reset();
            editBtn.Reset();
        }

        #endregion

        #region Event Methods

        private void OnAnalyzeTapped()
        {
            // The card itself is passed so the handler can read its Data.
            AnalyzeTapped?.Invoke(this);
        }

        private void OnEditTapped()
        {
            EditTapped?.Invoke(this);
        }

        #endregion
    }
}
