using System;

using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
    /// <summary>
    /// Large card for organizations, teams and seasons: image or default icon on top; supertitle,
    /// title, subtitle and a count of the children below it; Analyze and Edit along the bottom.
    /// </summary>
    public class CardLarge : DXCard
    {
        // Pages pass the same height to AddNewCard so that the "Add New" card matches
        private const double CardHt = 430;

        private const double ButtonRowHt = 56;
        private const double BtnWd = 80;

        private readonly DXImageArea imageArea;
        private readonly DXCardLabels labels;
        private readonly DXCounterBadge counter;
        private readonly DXStackLayout buttons;
        private readonly DXButton analyzeBtn;
        private readonly DXButton editBtn;

        private string defaultIcon;
        private Color imageColor;
        private string countTitle;
        private int count;
        private bool hasAnalyze;
        private bool analyzeEnabled;
        private bool editEnabled;

        #region Properties

        public string DefaultIcon { get => defaultIcon; set => SetIcon(value); }
        public string ImageUrl { set => imageArea.SetImage(value); }
        public Color ImageColor { get => imageColor; set => SetImageColor(value); }

        public string SuperTitle { set => labels.SuperTitle = value; }
        public string Title { set => labels.Title = value; }
        public string SubTitle { set => labels.SubTitle = value; }

        /// <summary>
        /// Shown with CountTitle, e.g. 2 and "team" give "2 TEAMS".
        /// </summary>
        public int Count { get => count; set { count = value; counter.Count = value; UpdateCountTitle(); } }
        public string CountTitle { set { countTitle = value; UpdateCountTitle(); } }

        public bool HasAnalyze { get => hasAnalyze; set { hasAnalyze = value; analyzeBtn.IsVisible = value; } }
        public bool IsAnalyzeEnabled { get => analyzeEnabled; set { analyzeEnabled = value; analyzeBtn.IsDisabled = !value; } }
        public bool IsEditEnabled { get => editEnabled; set { editEnabled = value; editBtn.IsDisabled = !value; } }

        public Action<DXCard> AnalyzeTapped { get; set; }
        public Action<DXCard> EditTapped { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// A read-only card (sample data for a non-admin) shows a lock over its image; its item
        /// still opens, but in a read-only form.
        /// </summary>
        public CardLarge(bool readOnly)
        {
            Padding = 0;
            layout.RowSpacing = 0;
            layout.ColumnSpacing = 0;

            bool isTablet = DXDevice.IsTabletWide;

            layout.AddStarColumn();
            layout.AddAutoColumn();
            layout.AddStarRow(isTablet ? 60 : 65);
            layout.AddStarRow(isTablet ? 40 : 35);
            layout.AddFixedRow(ButtonRowHt);

            imageArea = new DXImageArea();
            layout.Add(imageArea, 0, 0, 2, 1);

            if (readOnly)
            {
                DXIcon lockIcon = new DXIcon
                {
                    Resource = "lock_solid",
                    IconColor = DXStyle.Light4,
                    Size = 28,
                    Margin = new Thickness(0, 10, 10, 0),
                    Horizontal = LayoutOptions.End,
                    Vertical = LayoutOptions.Start
                };
                layout.Add(lockIcon, 0, 0, 2, 1);
            }

            labels = new DXCardLabels();
            labels.SubTitleLbl.FontResource = DXLabel.FontType.Roboto;
            layout.Add(labels, 0, 1);

            counter = new DXCounterBadge
            {
                Padding = new Thickness(10, 10, 15, 5),
                IsVisible = false
            };
            layout.Add(counter, 1, 1);

            buttons = new DXStackLayout
            {
                BackgroundColor = DXStyle.Light2,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                Padding = new Thickness(10, 0),
                Horizontal = LayoutOptions.FillAndExpand,
                Vertical = LayoutOptions.FillAndExpand
            };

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

            layout.Add(buttons, 0, 2, 2, 1);

            HasAnalyze = false;
            IsAnalyzeEnabled = true;
            IsEditEnabled = true;
        }

        #endregion

        #region Methods

        private void SetIcon(string value)
        {
            defaultIcon = value;
            imageArea.DefaultIcon = value;
            imageArea.Redraw();
        }

        private void SetImageColor(Color value)
        {
            imageColor = value;
            imageArea.Color = value;
            imageArea.Redraw();
        }

        private void UpdateCountTitle()
        {
            if (countTitle != null)
            {
                counter.Title = DXString.Get(countTitle + (count == 1 ? ".singular" : ".plural"));
                counter.IsVisible = true;
            }
        }

        /// <summary>
        /// Taps on the button row belong to the buttons, so they never open the card's item.
        /// </summary>
        protected override bool IsChildBounds(Point point)
        {
            return buttons.Bounds.Contains(point);
        }

        public override double GetViewHt()
        {
            return CardHt;
        }

        public override void Reset()
        {
            base.Reset();

            analyzeBtn.Reset();
            editBtn.Reset();
        }

        /// <summary>
        /// The icon is drawn in a square of 40% of one column's width, as on the home cards.
        /// </summary>
        public override void UpdateLayout(LayoutType type)
        {
            bool isTablet = DXDevice.IsTablet;
            double wd = DXDevice.ScreenWd();

            double columns;
            switch (type)
            {
                case LayoutType.Landscape: columns = 3; break;
                case LayoutType.Portrait:
                case LayoutType.MobileLandscape: columns = 2; break;
                default: columns = 1; break;
            }

            double spacing = isTablet ? columns + 1 : 2;
            double imgSize = (wd - 15.0 * spacing) / columns * 0.4;

            imageArea.SetSize(imgSize, imgSize, 1.0);
            imageArea.Redraw();
        }

        #endregion

        #region Event Methods

        private void OnAnalyzeTapped()
        {
            AnalyzeTapped?.Invoke(this);
        }

        private void OnEditTapped()
        {
            EditTapped?.Invoke(this);
        }

        #endregion
    }
}
