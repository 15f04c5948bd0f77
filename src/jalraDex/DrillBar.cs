/*
 * Lays out the bar across the top of the recording screen: logo, activity title, timer, recording
 * controls, practice countdown and toolbar. Start hands the activity to the title, timer, practice
 * countdown and controls, while Restore, Pause and Resume reach only the timer. On each layout
 * update the grids are cleared, and a layout-specific method sets the padding, base height and
 * column or row sizes before the children are placed again. The static ViewHt carries the bar's
 * height, which DrillControls reads to size its undo history.
 */
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillBar : DXFrame
    {
        private readonly DXGridLayout layout;
        private readonly DXGridLayout row1;
        private readonly DXGridLayout row2;

        private readonly DXImage logo;
        private readonly DrillTitle title;
        private readonly DrillTimer timer;
        private readonly DrillControls controls;
        private readonly DrillPracticeTimer practice;
        private readonly ToolBar toolbar;

        /// <summary>
        /// Set by each layout-specific method and combined with the safe-area top in UpdateLayout.
        /// </summary>
        private Thickness basePadding;

        /// <summary>
        /// Static, so it holds the height from the most recent layout and can be read by other
        /// views.
        /// </summary>
        public static double ViewHt { get; private set; }

        public DrillBar()
        {
            bool isIos = DXDevice.IsIOS;
            bool isTablet = DXDevice.IsTablet;
            BackgroundColor = TorvoVik.UI.DXStyle.Dark2;
            Padding = 0;
            HasBackground = true;
            layout = new DXGridLayout {
                BackgroundColor = TorvoVik.UI.DXStyle.Dark2, Padding = 0, RowSpacing = 5, ColumnSpacing = 10,
                Horizontal = LayoutOptions.FillAndExpand, Vertical = LayoutOptions.FillAndExpand
            };
            row1 = new DXGridLayout { Padding = 0, ColumnSpacing = 10 };
            row2 = new DXGridLayout { Padding = 0, ColumnSpacing = 10 };
            // Tablets get a 68 by 32 logo and other devices 54 by 25, each from its own image
            // resource.
            double wd = isTablet ? 68 : 54;
            double ht = isTablet ? 32 : 25;
            logo = new DXImage { WidthRequest = wd, HeightRequest = ht, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.Center };
            // On iOS the image is downsampled to exactly the logo size; elsewhere view-size
            // downsampling is turned off.
            if (isIos)
            {
                logo.DownsampleWidth = wd;
                logo.DownsampleHeight = ht;
            }
            else
            {
                logo.DownsampleToViewSize = false;
            }
            logo.FromResource(isTablet ? "logo2.png" : "logo2b.png");
            title = new DrillTitle { Horizontal = LayoutOptions.StartAndExpand, Vertical = LayoutOptions.Center };
            timer = new DrillTimer { Horizontal = LayoutOptions.Center };
            controls = new DrillControls() { Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.StartAndExpand };
            practice = new DrillPracticeTimer { Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.CenterAndExpand };
            toolbar = new ToolBar { Horizontal = LayoutOptions.End, Vertical = LayoutOptions.Center };
            Content = layout;
        }

        public void Start(Activity activity)
        {
            title.Start(activity);
            timer.Start(activity);
            practice.Start(activity);
            controls.Start(activity);
        }

        public void Restore()
        {
            timer.Restore();
        }

        public void Pause()
        {
            timer.Pause();
        }

        public void Resume()
        {
            timer.Resume();
        }

        public override void UpdateLayout(LayoutType type)
        {
            // Clearing first keeps the columns and rows that the layout methods add from piling up
            // on top of the previous layout's.
            ClearLayouts();
            base.UpdateLayout(type);
            Padding = basePadding.AddPadding(DXDevice.SafeAreaTop());
            // ViewHt grows by the full vertical padding. Landscape's 43 with Thickness(16, 8)
            // alone gains 16, for 59, and any safe-area top raises it further.
            ViewHt += Padding.VerticalThickness;
            title.UpdateLayout(type);
            timer.UpdateLayout(type);
            controls.UpdateLayout(type);
            practice.UpdateLayout(type);
            toolbar.UpdateLayout(type);
        }

        /// <summary>
        /// One row of six columns: 75 for the logo, 180 for the title, 200 for the timer, the star
        /// column for the controls, 100 for the practice countdown, then the toolbar's own width,
        /// with more mode off.
        /// </summary>
        protected override void Landscape()
        {
            basePadding = new Thickness(16, 8);
            ViewHt = 43;
            timer.Margin = DXUtils.Top(-10);
            timer.Vertical = LayoutOptions.Start;
            toolbar.IsMoreMode = false;
            layout.AddFixedColumn(75);
            layout.AddFixedColumn(180);
            layout.AddFixedColumn(200);
            layout.AddStarColumn(); 
            layout.AddFixedColumn(100);
            layout.AddFixedColumn(toolbar.GetWidth());
            AddChildren();
        }

        /// <summary>
        /// Same column order as Landscape, but the title, timer and practice columns narrow to 90,
        /// 160 and 75, and the toolbar goes into more mode.
        /// </summary>
        protected override void Portrait()
        {
            basePadding = new Thickness(16, 8);
            ViewHt = 43;
            timer.Margin = DXUtils.Top(-10);
            timer.Vertical = LayoutOptions.Start;
            toolbar.IsMoreMode = true;
            layout.AddFixedColumn(75);
            layout.AddFixedColumn(90);
            layout.AddFixedColumn(160);
            layout.AddStarColumn();    
            layout.AddFixedColumn(75);
            layout.AddFixedColumn(toolbar.GetWidth());
            AddChildren();
        }

        /// <summary>
        /// Phone landscape shrinks the first columns to 50, 80 and 80 and drops the row spacing. It
        /// widens column spacing to 20, moves the controls, countdown and toolbar 10 down, and
        /// centers the timer.
        /// </summary>
        protected override void MobileLandscape()
        {
            basePadding = new Thickness(20, 8, 0, 20);
            ViewHt = 40;
            timer.Margin = 0;
            timer.Vertical = LayoutOptions.CenterAndExpand;
            controls.Margin = DXUtils.Top(10);
            practice.Margin = DXUtils.Top(10);
            toolbar.Margin = new Thickness(0, 10, 0, 0);
            toolbar.IsMoreMode = true;
            layout.RowSpacing = 0;
            layout.ColumnSpacing = 20;
            layout.AddFixedColumn(50);
            layout.AddFixedColumn(80);
            layout.AddFixedColumn(80);
            layout.AddStarColumn();     
            layout.AddFixedColumn(70);
            layout.AddFixedColumn(toolbar.GetWidth());
            AddChildren();
        }

        /// <summary>
        /// Phone portrait is the only layout with two rows. A 30-high row1 holds the logo, title,
        /// countdown and toolbar, and a 57-high row2 holds the timer and controls. It places the
        /// children itself instead of calling AddChildren.
        /// </summary>
        protected override void MobilePortrait()
        {
            basePadding = new Thickness(10, 3, 5, 0);
            ViewHt = 89;
            timer.Margin = DXUtils.Top(-10);
            timer.Vertical = LayoutOptions.Start;
            controls.Margin = DXUtils.Top(-5);
            practice.Margin = DXUtils.Top(-5);
            toolbar.Margin = 0;
            toolbar.IsMoreMode = false;
            layout.RowSpacing = 17;
            layout.ColumnSpacing = 10;
            layout.AddFixedRow(30);
            layout.AddFixedRow(57);
            row1.AddFixedColumn(70);
            row1.AddStarColumn();
            row1.AddFixedColumn(55);
            row1.AddFixedColumn(toolbar.GetWidth());
            row1.Add(logo, 0, 0);
            row1.Add(title, 1, 0);
            row1.Add(practice, 2, 0);
            row1.Add(toolbar, 3, 0);
            row2.AddFixedColumn(80);
            row2.AddStarColumn();
            row2.Add(timer, 0, 0);
            row2.Add(controls, 1, 0);
            layout.Add(row1, 0, 0);
            layout.Add(row2, 0, 1);
        }

        /// <summary>
        /// These column indexes must match the six columns each single-row layout adds, in the
        /// order logo, title, timer, controls, practice, toolbar.
        /// </summary>
        private void AddChildren()
        {
            layout.Add(logo, 0, 0);
            layout.Add(title, 1, 0);
            layout.Add(timer, 2, 0);
            layout.Add(controls, 3, 0);
            layout.Add(practice, 4, 0);
            layout.Add(toolbar, 5, 0);
        }

        private void ClearLayouts()
        {
            row1.ClearAll();
            row2.ClearAll();
            layout.ClearAll();
        }
    }
}
