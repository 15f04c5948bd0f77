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
    /// Large card for organizations, teams and seasons: image or default icon on top; supertitle,
    /// title, subtitle and a count of the children below it; Analyze and Edit along the bottom.
    /// </summary>
    public class CardLarge : CardBase
    {
        // Pages pass the same height to AddNewCard so that the "Add New" card matches
        public const double CardHt = 430;

        private const double ButtonRowHt = 56;

        private readonly DXCounterBadge counter;

        private string countTitle;
        private int count;

        #region Properties

        public string Title { set => labels.Title = value; }
        public string SubTitle { set => labels.SubTitle = value; }

        /// <summary>
        /// Shown with CountTitle, e.g. 2 and "team" give "2 TEAMS".
        /// </summary>
        public int Count { get => count; set { count = value; counter.Count = value; UpdateCountTitle(); } }
        public string CountTitle { set { countTitle = value; UpdateCountTitle(); } }

        #endregion

        #region Constructor

        /// <summary>
        /// A read-only card (sample data for a non-admin) shows a lock over its image; its item
        /// still opens, but in a read-only form.
        /// </summary>
        public CardLarge(bool readOnly) : base(10)
        {
            bool isTabletWide = DXDevice.IsTabletWide;

            layout.AddStarColumn();
            layout.AddAutoColumn();
            layout.AddStarRow(isTabletWide ? 60 : 65);
            layout.AddStarRow(isTabletWide ? 40 : 35);
            layout.AddFixedRow(ButtonRowHt);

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

            layout.Add(labels, 0, 1);

            counter = new DXCounterBadge
            {
                Padding = new Thickness(10, 10, 15, 5),
                IsVisible = false
            };
            layout.Add(counter, 1, 1);

            layout.Add(buttons, 0, 2, 2, 1);

            HasAnalyze = false;
            IsAnalyzeEnabled = true;
            IsEditEnabled = true;
        }

        #endregion

        #region Methods

        private void UpdateCountTitle()
        {
            if (countTitle != null)
            {
                counter.Title = DXString.Get(countTitle + (count == 1 ? ".singular" : ".plural"));
                counter.IsVisible = true;
            }
        }

        public override double GetViewHt()
        {
            return CardHt;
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
    }
}
