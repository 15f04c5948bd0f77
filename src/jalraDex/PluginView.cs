/*
 * Serves as the shared base for every plugin record view: a two-row grid with a header row (a
 * colored metric circle and a short title) above a row that subclasses fill with buttons. Init
 * stores the activity, group, player and metric, then runs InitLogic and InitUI in that order.
 * That order matters, because both steps read metric. InitLogic connects the view to RecordUndo
 * messages, sending undo pops to HandleUndo and restores back through RecordStat. CreateStat
 * stamps a stat with the view's ids and saves it only when a group is set.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using TorvoVik.Data;
using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;

namespace jalraDex
{
    // ------------------------------------------------ 
    // Base Plugin View
    // ------------------------------------------------ 
    public abstract class PluginView : DXGridLayout
    {
        public const double ViewHt = 44.0;

        protected const double Row1Ht = 11.0;
        protected const double Row2Ht = 27.0;
        protected const double HeaderSize = 10.0;
        protected const double DigitSize = 24.0;
        protected const double ButtonHt = 27.0;

        /// <summary>
        /// Context from Init. Subclasses read these directly, so they must not be used before Init
        /// runs.
        /// </summary>
        protected Activity activity;
        protected Group    group;
        protected Player   player;
        protected Metric   metric;

        protected DXGridLayout row1;
        protected DXGridLayout row2;

        protected DXLabel titleLbl;
        protected string emptyStr;

        /// <summary>
        /// Optional callback run at the start of every RecordStat, through the base call that
        /// subclasses make first.
        /// </summary>
        public Action StatRecorded { get; set; }
        public bool HasReset {  get { return metric.HasReset; } }

        public void Init(Activity activity, Group group, Player player, Metric metric)
        {
            this.activity = activity;
            this.group    = group;
            this.player   = player;
            this.metric   = metric;

            InitLogic();
            InitUI();
        }

        /// <summary>
        /// Subclasses override this to reset counters, and must call the base to keep the undo and
        /// restore subscriptions. Every view receives every message, so handlers filter with
        /// StatForView.
        /// </summary>
        protected virtual void InitLogic()
        {
            MessagingCenter.Subscribe<RecordUndo, Stat>(this, "RecordUndoPop", (sender, stat) =>
            {
                HandleUndo(stat);
            });

            MessagingCenter.Subscribe<RecordUndo, Stat>(this, "RecordRestore", (sender, stat) =>
            {
                if (StatForView(stat))
                    RecordStat(stat, stat.Value);
            });
        }

        /// <summary>
        /// Matches on all three of group, player and metric. Stats from another player with the
        /// same metric are ignored.
        /// </summary>
        protected bool StatForView(Stat stat)
        {
            return stat.Group.Equals(group) && stat.Player.Equals(player) && stat.Metric.Equals(metric);
        }

        protected bool StatForMetric(Stat stat)
        {
            return stat.Metric.Equals(metric);
        }

        protected virtual void RecordStat(Stat stat, float? value)
        {
            StatRecorded?.Invoke();
        }

        /// <summary>
        /// Without a group the stat is returned unsaved and is not added to the activity. Otherwise
        /// it is populated from the activity, added to its Stats and created asynchronously.
        /// </summary>
        protected async Task<Stat> CreateStat(Stat stat)
        {
            if (group != null)
            {
                stat.GroupId  = group.UniqueId;
                stat.PlayerId = player.UniqueId;
                stat.MetricId = metric.UniqueId;

                stat.Populate(activity);
                activity.Stats.Add(stat);
                await stat.Create();
            }

            return stat;
        }

        protected virtual void HandleUndo(Stat stat)
        {
        }

        /// <summary>
        /// Builds the two fixed rows: 11 units for the header and 27 for the buttons. row2 starts
        /// with no columns, which PluginRatingPlusMinusView.CreateButton depends on.
        /// </summary>
        protected virtual void InitUI()
        {
            var isiOS = DXDevice.IsIOS;

            emptyStr = DXString.Get("record.metric.empty");

            var metricColor = metric.Color;

            BackgroundColor = DXStyle.Light4;
            Padding         = new Thickness(5, 3, 2, 0);
            RowSpacing      = 2;
            ColumnSpacing   = 0;

            AddFixedRow(Row1Ht);
            AddFixedRow(Row2Ht);

            row1 = new DXGridLayout
            {
                Padding       = 0,
                RowSpacing    = 0,
                Horizontal    = LayoutOptions.FillAndExpand
            };
            
            row2 = new DXGridLayout
            {
                Padding       = 0,
                RowSpacing    = 0,
                Horizontal    = LayoutOptions.FillAndExpand
            };

            Add(row1, 0, 0);
            Add(row2, 0, 1);

            // Column 0 is a narrow column for the metric circle, and column 1 takes the rest for
            // the title. Subclasses append their labels as columns 2 and up.
            row1.AddFixedColumn(HeaderSize);
            row1.AddStarColumn();

            var circle = new DXShape
            {
                Shape     = DXShape.ShapeType.Circle,
                Color     = metricColor,
                HasShadow = false
            };

            row1.Add(circle, 0, 0);
            
            titleLbl = new DXLabel
            {
                Text    = metric.ShortName,
                Margin  = DXUtils.Top(isiOS ? 0 : -3)
            };
            StyleHeader(titleLbl);
            titleLbl.HorizontalOptions = LayoutOptions.Start;

            row1.Add(titleLbl, 1, 0);
        }

        /// <summary>
        /// Small centered Roboto text. On platforms other than iOS it is nudged up by 3.
        /// </summary>
        protected void StyleHeader(DXLabel label)
        {
            var isiOS = DXDevice.IsIOS;

            label.TextColor    = DXStyle.Dark3;
            label.FontSize     = HeaderSize;
            label.FontResource = DXLabel.FontType.Roboto;
            label.Horizontal   = LayoutOptions.Center;
            label.Vertical     = LayoutOptions.Center;
            label.Margin       = DXUtils.Top(isiOS ? 0 : -3);
        }

        protected void StyleDigits(DXLabel label)
        {
            var isiOS = DXDevice.IsIOS;

            label.Padding      = 0;
            label.TextColor    = DXStyle.Dark2;
            label.FontResource = DXLabel.FontType.Oswald;
            label.FontSize     = DigitSize;
            label.Horizontal   = LayoutOptions.Center;
            label.Vertical     = LayoutOptions.Start;
            label.Margin       = DXUtils.Top(isiOS ? 0 : -11);
        }

        /// <summary>
        /// The height leaves 2 units of the 27-unit button row free.
        /// </summary>
        protected void StyleButton(DXButton button)
        {
            button.HeightRequest = ButtonHt - 2;
            button.Horizontal = LayoutOptions.Center;
            button.Vertical   = LayoutOptions.Center;
        }

        protected void StyleIconButton(DXIconButton button)
        {
            button.Size        = ButtonHt;
            button.Horizontal  = LayoutOptions.Center;
            button.Vertical    = LayoutOptions.End;

            button.Shape       = DXIcon.ShapeType.Rectangle;
            button.CornerRadius = 4;

            button.HasShadow   = true;

            button.IconColor   = DXStyle.Light4;
            button.IconScale   = 0.8f;
            button.IconAdjustX = 1;
            button.IconAdjustY = 0;
            button.Margin      = DXUtils.Top(2);
        }
    }
}
