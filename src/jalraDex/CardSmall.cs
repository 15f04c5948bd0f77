using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Badge;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
    /// <summary>
    /// Item card for the season pages: image or default icon at the top left; supertitle, title
    /// and subtitle beside it with an optional badge, count, number and lock; and a row of
    /// buttons (Analyze, Edit, then any that subclasses add) along the bottom.
    /// </summary>
    public class CardSmall : CardBase
    {
        private const double ImageWd = 110;
        private const double ButtonRowHt = 52;

        /// <summary>
        /// Height of every small card, also used for the "Add New" card so that all rows match.
        /// </summary>
        public static double CardHt => 160;

        private readonly DXStackLayout infoLayout;
        private readonly DXTextBadge badge;
        private readonly DXCounterBadge counter;
        private readonly DXLabel numberLbl;

        private readonly bool hasPopup;

        private string title;
        private string subTitle;
        private string countTitle;

        #region Properties

        public string Title { get => title; set { title = value; labels.Title = value; } }
        public string SubTitle { get => subTitle; set { subTitle = value; labels.SubTitle = value; } }

        /// <summary>
        /// Shown as a counter with CountTitle, e.g. 3 and "activity" give "3 ACTIVITIES".
        /// </summary>
        public int Count { set { counter.Count = value; counter.IsVisible = true; UpdateCountTitle(value); } }
        public string CountTitle { set { countTitle = value; UpdateCountTitle(counter.IsVisible ? counter.Count : 0); } }

        /// <summary>
        /// String key of the badge text; null hides the badge.
        /// </summary>
        public string Badge { set { badge.ResourceUpper = value; badge.IsVisible = value != null; } }
        public Color BadgeColor { set => badge.Color = value; }

        public string Number { set { numberLbl.Text = value; numberLbl.IsVisible = !string.IsNullOrEmpty(value); } }

        #endregion

        #region Constructors

        public CardSmall() : this(true)
        {
        }

        /// <summary>
        /// A read-only card shows a lock: its item opens in a read-only form. With hasPopup, a tap
        /// on the titles of a card that is not tappable shows the full, untruncated texts.
        /// </summary>
        public CardSmall(bool hasAnalyze, bool readOnly = false, bool hasPopup = true) : base(8)
        {
            this.hasPopup = hasPopup;

            layout.AddFixedColumn(ImageWd);
            layout.AddStarColumn();
            layout.AddStarRow();
            layout.AddFixedRow(ButtonRowHt);

            layout.Add(imageArea, 0, 0);

            // Titles on the left, the small extras (lock, badge, count, number) on the right
            DXGridLayout header = new DXGridLayout
            {
                BackgroundColor = DXStyle.Light2,
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            header.AddStarColumn();
            header.AddAutoColumn();

            labels.TitleSize = 22;
            labels.Tapped += OnLabelsTapped;
            header.Add(labels, 0, 0);

            infoLayout = new DXStackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 4,
                Padding = new Thickness(0, 8, 8, 0),
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Start
            };

            if (readOnly)
            {
                DXIcon lockIcon = new DXIcon
                {
                    Resource = "lock_solid",
                    IconColor = DXStyle.Dark4,
                    Size = 20,
                    Horizontal = LayoutOptions.End
                };
                infoLayout.Add(lockIcon);
            }

            badge = new DXTextBadge
            {
                TextColor = DXStyle.Light4,
                IsVisible = false,
                Horizontal = LayoutOptions.End
            };
            infoLayout.Add(badge);

            counter = new DXCounterBadge
            {
                IsSmall = true,
                IsVisible = false,
                Horizontal = LayoutOptions.End
            };
            infoLayout.Add(counter);

            numberLbl = new DXLabel
            {
                TextColor = DXStyle.Dark4,
                FontResource = DXLabel.FontType.Oswald,
                FontSize = 30,
                IsVisible = false,
                Horizontal = LayoutOptions.End
            };
            infoLayout.Add(numberLbl);

            header.Add(infoLayout, 1, 0);
            layout.Add(header, 1, 0);

            // The row spans the whole card, so a third button still fits on a phone
            layout.Add(buttons, 0, 1, 2, 1);

            HasAnalyze = hasAnalyze;
            IsAnalyzeEnabled = true;
            IsEditEnabled = true;
        }

        #endregion

        #region Methods

        private void UpdateCountTitle(int count)
        {
            if (countTitle != null)
            {
                counter.Title = DXString.Get(countTitle + (count == 1 ? ".singular" : ".plural"));
            }
        }

        public override double GetViewHt()
        {
            return CardHt;
        }

        public override void UpdateLayout(LayoutType type)
        {
            imageArea.SetSize(ImageWd, CardHt - ButtonRowHt, 0.8);
            imageArea.Redraw();
        }

        #endregion

        #region Event Methods

        private void OnLabelsTapped(object sender, MR.Gestures.TapEventArgs args)
        {
            if (hasPopup && !IsTappable && !string.IsNullOrEmpty(title))
            {
                string text = string.IsNullOrEmpty(subTitle) ? title : title + "\n" + subTitle;
                DXTooltip.ShowText(labels, text);
            }
        }

        #endregion
    }
}
