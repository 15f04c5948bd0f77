/*
 * Lays out a small tile for one metric inside an activity group: a fixed two-row grid with the
 * metric's short name on top, colored by the metric. Init stores the activity, group and metric,
 * then calls InitLogic before InitUI, both overridable, so subclass logic is ready before the
 * layout is built. The style helpers give the title, header and value labels their fonts and their
 * iOS-specific margins.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PluginGroup : DXGridLayout
    {
        /// <summary>
        /// Equals the two fixed rows plus the vertical padding set in InitUI: 14 + 21 + 3 + 3 = 41.
        /// </summary>
        public const double ViewHt = 41f;
        public const double ButtonHt = 27f;
        public const double ButtonWd = 35f;

        protected const double Row1Ht = 14f;
        protected const double Row2Ht = 21f;
        protected const double ColumnWd = 35f;
        protected const double WideColumnWd = 50f;

        protected Activity activity;
        protected Group group;
        protected Metric metric;
        protected DXLabel titleLbl;
        protected string emptyStr;

        /// <summary>
        /// Delegates to the metric, so it needs Init to have run first.
        /// </summary>
        public bool HasReset
        {
            get { return metric.HasReset; }
        }

        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public PluginGroup()
        {
            // Shown only until InitUI replaces it with the metric's color.
            this.BackgroundColor = DXStyle.Dark3;
        }

        public void Init(Activity activity, Group group, Metric metric)
        {
            this.activity = activity;
            this.group = group;            
            this.metric = metric;            
            InitLogic();
            InitUI();
        }

        /**************************************************************************************/
        /* PROTECTED */
        /**************************************************************************************/

        protected virtual void InitLogic()
        { }

        protected virtual void InitUI()
        {
            emptyStr = DXString.Get("record.metric.empty");
            this.BackgroundColor = metric.Color;
            this.Padding = new Thickness(5, 3);
            this.RowSpacing = 0;
            this.ColumnSpacing = 0;
            AddFixedRow(Row1Ht);
            AddFixedRow(Row2Ht);
            // The rows are 14 and 21 high with one star column, and the title goes in row 0,
            // column 0.
            AddStarColumn();

            titleLbl = new DXLabel()
            {
                Text = metric == null ? string.Empty : metric.ShortName
            };
            StyleTitle(titleLbl);
            Add(titleLbl, 0, 0);
        }

        protected bool StatForGroup(Stat stat)
        {
            // True only when the stat belongs to both this group and this metric.
            return stat.Group.Equals(group) && stat.Metric.Equals(metric);
        }

        protected void StyleTitle(DXLabel label)
        {
            bool inset = DXDevice.IsIOS;
            label.TextColor = DXStyle.Light4;
            label.FontSize = 13f;
            label.FontResource = DXLabel.FontType.RobotoBold;
            label.Horizontal = LayoutOptions.Start;
            label.Vertical = LayoutOptions.StartAndExpand;
            // iOS keeps the title at the top edge, and other platforms lift it by 4.
            label.Margin = DXUtils.Top(inset ? 0 : -4);
        }

        protected void StyleHeader(DXLabel label)
        {
            label.TextColor = DXStyle.Light4;
            label.FontSize = 9f;
            label.FontResource = DXLabel.FontType.Roboto;
            label.Horizontal = LayoutOptions.Center;
            label.Vertical = LayoutOptions.Center;
            label.Margin = DXUtils.Top(-2);
        }
        
        protected void StyleValue(DXLabel label)
        {
            bool inset = DXDevice.IsIOS;
            label.TextColor = DXStyle.Light4;
            label.FontSize = 22f;
            label.FontResource = DXLabel.FontType.Oswald;
            label.Horizontal = LayoutOptions.Center;
            label.Vertical = LayoutOptions.Start;
            // The value is lifted by 4 on iOS and by 14 on other platforms.
            label.Margin = DXUtils.Top(inset ? -4 : -14);
        }
    }
}
