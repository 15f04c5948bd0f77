/*
 * Lets the user assemble an ordered list of metrics for a drill form and preview that list.
 * DrillBuilder owns a List<Metric> buffer and hands that same instance to DrillBuilderList as the
 * SfListView source. Adds from DrillBuilderMenu, swipe deletes and drag drops therefore all act on
 * one list. Each add or delete rebuilds the list view, while a drop reorders the buffer in place.
 * Every edit sets HasChanges and calls back into DrillForm to refresh scrolling and save state.
 * The preview button shows only while at least one metric is present. Init or SetMetrics must run
 * before GetMetrics or IsValid, because the list view is first created there.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.List;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using System.Collections.Generic;
using Xamarin.Forms;
using Color = System.Drawing.Color;
///
/// <summary>
/// Classes for drill builder.
/// </summary>
///
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for drill builder.
    /// </summary>
    ///************************************************************************
    public class DrillBuilder : DXGridLayout
    {
        /// <summary>
        /// The preview and add controls share one button row. The preview pair stays hidden until
        /// UpdatePreview finds a metric, and Init hides the add pair in read-only mode.
        /// </summary>
        private readonly DXLabel previewLbl;
        private readonly DXLabel addLbl;
        private readonly DXIconButton previewBtn;
        private readonly DXIconButton addBtn;

        /// <summary>
        /// List view whose ItemsSource is the metrics buffer below, so its contents and order are
        /// what GetMetrics returns.
        /// </summary>
        private readonly DrillBuilderList list;

        /// <summary>
        /// Working copy of the chosen metrics in display order. SetMetrics replaces its contents,
        /// and the menu and delete callbacks edit it before pushing it back to the list.
        /// </summary>
        private readonly List<Metric> metrics;
        /// <summary>
        /// form receives scroll and save updates after each edit; season supplies the metrics
        /// offered by the add menu and the data handed to the preview.
        /// </summary>
        private readonly DrillForm form;
        private readonly Season season;

        /// <summary>
        /// Whether or not the data has been modified.
        /// </summary>
        public bool HasChanges { get; private set; }

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public DrillBuilder(DrillForm form, Season season)
        {
            this.form = form;
            this.season = season;

            // Only the title row height depends on the platform.
            bool ios = DXDevice.IsIOS;
            metrics = new List<Metric>();

            // Padding of 12 * 2 gives 24 on every side around title, list and buttons.
            BackgroundColor = DXStyle.Accent1;
            Padding = 12 * 2;
            RowSpacing = 10;
            ColumnSpacing = 0;

            // The title row is 17 high on iOS and 22 elsewhere, while the title font stays 17 on
            // both.
            double tht = 17;
            double aht = ios ? 17 : 22;
            DXLabel titleLbl = new DXLabel { Text = DXString.Get("drill.builder"), TextColor = DXStyle.Dark1, FontResource = DXLabel.FontType.RobotoBold, FontSize = tht };

            // RowHt is set here, before Init, because the list reads it when it builds its view,
            // sizes swipes and computes its height. ItemSelected shares OnMetricSelected with the
            // add menu.
            list = new DrillBuilderList
            {
                IsVisible = false,
                RowHt = DrillBuilderTemplate.RowHt,
                ItemSelected = OnMetricSelected,
                Cancelled = OnCancelled,
                Reordered = OnListReordered,
                Deleted = OnItemDeleted
            };

            // Three-column button row: 45-wide cells for the two round buttons and a star cell
            // between them. Both labels share the star cell, the preview label aligned to the
            // start and the add label to the end.
            DXGridLayout row = new DXGridLayout { Padding = 0, RowSpacing = 0, ColumnSpacing = 0 };
            previewBtn = new DXIconButton { IsVisible = false, Resource = "preview", Shape = DXIcon.ShapeType.Circle, Color = DXStyle.Action, IconColor = DXStyle.Light4, IconScale = 0.65f, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center, IsSticky = true, HasShadow = true, ButtonTapped = OnPreviewTapped };
            previewLbl = new DXLabel { IsVisible = false, Text = DXString.Get("drill.builder.preview"), TextColor = DXStyle.Dark4, FontResource = DXLabel.FontType.Roboto, FontSize = 14, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center };
            addLbl = new DXLabel { Text = DXString.Get("drill.builder.add"), TextColor = DXStyle.Dark4, FontResource = DXLabel.FontType.Roboto, FontSize = 14, Margin = new Thickness(0, 0, 5, 0), Horizontal = LayoutOptions.End, Vertical = LayoutOptions.Center };
            addBtn = new DXIconButton { Resource = "add", Shape = DXIcon.ShapeType.Circle, Color = DXStyle.Positive, IconColor = DXStyle.Light4, IconScale = 0.75f, Horizontal = LayoutOptions.End, Vertical = LayoutOptions.Center, IsSticky = true, HasShadow = true, ButtonTapped = OnAddTapped };

            // The same 45 serves as the button column widths and the height of the button row
            // below.
            double rht = 45;
            row.AddFixedColumn(rht);
            row.AddStarColumn();
            row.AddFixedColumn(rht);
            row.Add(previewBtn, 0, 0);
            row.Add(previewLbl, 1, 0);
            row.Add(addLbl, 1, 0);
            row.Add(addBtn, 2, 0);

            // Outer grid: a fixed title row, an auto row that takes the list's HeightRequest, and
            // the fixed button row.
            AddFixedRow(aht);
            AddAutoRow();
            AddFixedRow(rht);
            Add(titleLbl, 0, 0);
            Add(list, 0, 1);
            Add(row, 0, 2);
        }

        ///********************************************************************
        /// <summary>
        /// Initialize the builder.
        /// </summary>
        ///********************************************************************
        public void Init(bool readOnly)
        {
            // Read-only is passed to the list, which recreates its view, and hides only the add
            // controls; preview visibility stays with UpdatePreview.
            list.Init(readOnly);

            addLbl.IsVisible = !readOnly;
            addBtn.IsVisible = !readOnly;
        }

        ///********************************************************************
        /// <summary>
        /// Determine if the builder is valid.
        /// </summary>
        ///********************************************************************
        public bool IsValid()
        {
            // GetMetrics is null when the list source is not a List<Metric>. Both that and an
            // empty list count as invalid.
            List<Metric> items = GetMetrics();
            return items != null && items.Count > 0;
        }

        ///********************************************************************
        /// <summary>
        /// Update the preview.
        /// </summary>
        ///********************************************************************
        private void UpdatePreview()
        {
            // Preview button and label appear together, only when at least one metric is listed.
            bool valid = IsValid();
            previewBtn.IsVisible = valid;
            previewLbl.IsVisible = valid;
        }

        ///********************************************************************
        /// <summary>
        /// Get the metrics.
        /// </summary>
        ///********************************************************************
        public List<Metric> GetMetrics()
        {
            // After SetItems this is the metrics buffer itself, so callers see the current drag
            // order.
            return list.GetItems();
        }

        ///********************************************************************
        /// <summary>
        /// Get the metric unique keys.
        /// </summary>
        ///********************************************************************
        public List<string> GetMetricKeys()
        {
            // Keys come out in the list's current order, one per entry, so a metric added twice
            // yields its UniqueId twice.
            var keys = new List<string>();
            foreach (Metric metric in GetMetrics())
            {
                keys.Add(metric.UniqueId);
            }
            return keys;
        }

        ///********************************************************************
        /// <summary>
        /// Set the metrics.
        /// </summary>
        ///********************************************************************
        public void SetMetrics(IList<Metric> items)
        {
            // Clearing keeps the same buffer instance, which the list view may already be bound
            // to.
            metrics.Clear();

            if (items != null)
            {
                metrics.AddRange(items);
                // The list holds the local copy, so a drag reorders the list that the next add or
                // delete shows again.
                list.SetItems(metrics);
                // The list row collapses when the new set is empty and shows when it has entries.
                list.IsVisible = items.Count > 0;
            }
            // Runs for null input too, so the preview follows whatever the list now holds.
            UpdatePreview();
        }

        ///********************************************************************
        /// <summary>
        /// Callback for preview tapped.
        /// </summary>
        ///********************************************************************
        private void OnPreviewTapped()
        {
            List<Metric> items = GetMetrics();
            // The preview gets the metrics in their current order together with the season.
            DrillBuilderPreview preview = new DrillBuilderPreview(items, season);
            preview.Cancelled = OnPreviewDone;
            preview.ShowFromView(previewBtn);
        }

        ///********************************************************************
        /// <summary>
        /// Callback for preview done.
        /// </summary>
        ///********************************************************************
        private void OnPreviewDone()
        {
            // Runs when the preview popup is cancelled and releases the sticky preview button.
            previewBtn.Reset();
        }

        ///********************************************************************
        /// <summary>
        /// Callback for add tapped.
        /// </summary>
        ///********************************************************************
        private void OnAddTapped()
        {
            // A fresh menu is built on each tap and offered the season's metrics from
            // GetMetrics(true).
            DrillBuilderMenu menu = new DrillBuilderMenu();
            menu.ItemSelected = OnMetricSelected;
            menu.Cancelled = OnCancelled;
            List<Metric> items = season.GetMetrics(true);
            menu.SetItems(items);
            // SetItems computes ViewHeight, so it must run before this call. The offset shifts the
            // popup up by half its own height relative to the add button.
            menu.ShowFromView(addBtn, 0, -menu.ViewHeight / 2);
        }

        ///********************************************************************
        /// <summary>
        /// Callback for an item selected.
        /// </summary>
        ///********************************************************************
        private void OnMetricSelected(Metric metric)
        {
            // There is no duplicate check: picking the same metric again appends a second entry.
            // The list view is then rebuilt from the buffer and made visible.
            metrics.Add(metric);
            list.SetItems(metrics);
            list.IsVisible = true;

            // The add button is released, and the form then scrolls down to the new row and
            // re-evaluates Save.
            addBtn.Reset();
            HasChanges = true;

            UpdatePreview();
            form.ScrollToBottom();
            form.UpdateSave();
        }

        ///********************************************************************
        /// <summary>
        /// Callback for cancelled.
        /// </summary>
        ///********************************************************************
        private void OnCancelled()
        {
            // Runs when the menu closes without a pick, or from the list's own Cancelled; only the
            // add button is released.
            addBtn.Reset();
        }

        ///********************************************************************
        /// <summary>
        /// Callback for list reordered.
        /// </summary>
        ///********************************************************************
        private void OnListReordered()
        {
            // The drop has already moved the item inside the buffer, so only the change flag and
            // save state need updating.
            HasChanges = true;
            form.UpdateSave();
        }

        ///********************************************************************
        /// <summary>
        /// Callback for item deleted.
        /// </summary>
        ///********************************************************************
        private void OnItemDeleted(Metric metric)
        {
            // Remove drops the first matching entry, so with duplicates the others stay.
            // Rebuilding the list view also discards the row that was swiped open.
            metrics.Remove(metric);
            list.SetItems(metrics);
            HasChanges = true;
            UpdatePreview();
            form.UpdateSave();
        }
    }

    ///************************************************************************
    /// <summary>
    /// Class for drill builder list.
    /// </summary>
    ///************************************************************************
    public class DrillBuilderList : DXContent
    {
        /// <summary>
        /// Pad is the list padding and the gap between rows, and it also appears three times per
        /// layout in the SetItems height math.
        /// </summary>
        private const double Pad = 1;

        /// <summary>
        /// Recreated on every Init and SetItems call; null until the first of them runs.
        /// </summary>
        private Syncfusion.ListView.XForms.SfListView list;
        /// <summary>
        /// Metric whose row is swiped open to show its delete button, or null when no row is open.
        /// </summary>
        private Metric deleteMetric;
        /// <summary>
        /// Captured by Init and read by CreateList, so it applies to every later rebuild done by
        /// SetItems.
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// Row height.
        /// </summary>
        public double RowHt { get; set; }

        /// <summary>
        /// Action for reordered.
        /// </summary>
        public System.Action Reordered { get; set; }

        /// <summary>
        /// Action for cancelled.
        /// </summary>
        public System.Action Cancelled { get; set; }
        
        /// <summary>
        /// Action for the item selected.
        /// </summary>
        public System.Action<Metric> ItemSelected { get; set; }

        /// <summary>
        /// Action for the item deleted.
        /// </summary>
        public System.Action<Metric> Deleted { get; set; }

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public DrillBuilderList()
        {
        }

        ///********************************************************************
        /// <summary>
        /// Initialize the list.
        /// </summary>
        ///********************************************************************
        public void Init(bool readOnly)
        {
            this.readOnly = readOnly;

            BackgroundColor = DXStyle.Light1;
            Padding = Pad;
            // Read-only mode dims the list and turns off swiping and dragging.
            Opacity = readOnly ? 0.5 : 1;

            // Builds an empty view now; SetItems later replaces it with one bound to items.
            CreateList();
        }

        ///********************************************************************
        /// <summary>
        /// Create the list.
        /// </summary>
        ///********************************************************************
        private void CreateList()
        {
            // The previous view is disposed before a new one replaces Content.
            list?.Dispose();

            // Editable mode enables long-press dragging, swiping, and the editable row templates.
            bool editable = !readOnly;

            // A swipe opens one row height wide, and the threshold is half of that, so RowHt must
            // already be set. With RowHt 40 the offset is 40 and the threshold 20.
            list = new Syncfusion.ListView.XForms.SfListView
            {
                BackgroundColor = DXStyle.Light1,
                Orientation = Syncfusion.ListView.XForms.Orientation.Vertical,
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.None,
                LoadMoreOption = Syncfusion.ListView.XForms.LoadMoreOption.None,
                ItemSize = RowHt,
                ItemSpacing = new Thickness(Pad),
                IsScrollingEnabled = true,
                IsScrollBarVisible = true,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
                DragStartMode = editable ? Syncfusion.ListView.XForms.DragStartMode.OnHold : Syncfusion.ListView.XForms.DragStartMode.None,
                AllowSwiping = editable,
                SwipeOffset = RowHt,
                SwipeThreshold = RowHt / 2,
                RightSwipeTemplate = new DataTemplate(() => { return new DXListDelete { Deleted = OnItemDeleted }; }),
                ItemTemplate = new DataTemplate(() => { return new DrillBuilderTemplate(editable, false); }),
                SelectedItemTemplate = new DataTemplate(() => { return new DrillBuilderTemplate(editable, true); })
            };

            // Auto-scroll while dragging: it starts within 15 of the list edge, steps every 150
            // ms, and continues when the dragged item leaves the list bounds.
            Syncfusion.ListView.XForms.AutoScroller scroller = list.AutoScroller;
            scroller.ScrollMargin = 15;
            scroller.Interval = System.TimeSpan.FromMilliseconds(150);
            scroller.AllowOutsideScroll = true;

            // A drop moves the item inside ItemsSource itself, which is how the builder's buffer
            // gets reordered without a rebuild.
            list.DragDropController.UpdateSource = true;

            list.ItemDragging += OnItemDragging;
            list.SwipeEnded += OnSwipeEnded;
            list.SwipeReset += OnSwipeReset;

            Content = list;
        }
        
        ///********************************************************************
        /// <summary>
        /// Get the selected items.
        /// </summary>
        ///********************************************************************
        public List<Metric> GetItems()
        {
            // The cast gives null when ItemsSource is anything other than a List<Metric>.
            return list.ItemsSource as List<Metric>;
        }

        ///********************************************************************
        /// <summary>
        /// Set the items.
        /// </summary>
        ///********************************************************************
        public void SetItems(IList<Metric> items)
        {
            // Every call rebuilds the view, clearing any drag or swipe state; items must be
            // non-null because Count is read.
            CreateList();
            // Height fits every row: each row plus one gap, plus padding at top and bottom. With
            // RowHt 40 and three items: (40 + 1) × 3 + 1 + 1 = 125.
            HeightRequest = (RowHt + Pad) * items.Count + Pad + Pad;
            list.ItemsSource = items;
        }

        ///********************************************************************
        /// <summary>
        /// Callback for item dragging.
        /// </summary>
        ///********************************************************************
        private void OnItemDragging(object sender, Syncfusion.ListView.XForms.ItemDraggingEventArgs args)
        {
            // Only the drop, not the intermediate drag steps, counts as a reorder.
            if (args.Action == Syncfusion.ListView.XForms.DragAction.Drop)
            {
                Reordered?.Invoke();
            }
        }

        ///********************************************************************
        /// <summary>
        /// Callback when swipe ended.
        /// </summary>
        ///********************************************************************
        private void OnSwipeEnded(object sender, Syncfusion.ListView.XForms.SwipeEndedEventArgs args)
        {
            // A left swipe exposes the delete template and remembers its metric. Any other
            // direction is reset at once, closing the row.
            if (args.SwipeDirection == Syncfusion.ListView.XForms.SwipeDirection.Left)
            {
                deleteMetric = args.ItemData as Metric;
            }
            else
            {
                list.ResetSwipe(false);
            }
        }

        ///********************************************************************
        /// <summary>
        /// Callback when swipe reset.
        /// </summary>
        ///********************************************************************
        private void OnSwipeReset(object sender, Syncfusion.ListView.XForms.ResetSwipeEventArgs args)
        {
            // Closing a row forgets its metric, so the delete button acts only on the row that is
            // open.
            deleteMetric = null;
        }

        ///********************************************************************
        /// <summary>
        /// Callback for item deleted.
        /// </summary>
        ///********************************************************************
        private void OnItemDeleted()
        {
            // deleteMetric is null when no row is open or the swiped item was not a Metric, and
            // then nothing is deleted.
            if (deleteMetric != null)
            {
                Deleted?.Invoke(deleteMetric);
            }
        }
    }

    ///************************************************************************
    /// <summary>
    /// Class for drill builder metric menu.
    /// </summary>
    ///************************************************************************
    public class DrillBuilderMenu : DXPopup
    {
        /// <summary>
        /// Height cap in rows used by SetItems, with the divider included in each row.
        /// </summary>
        private const double ScrollRows = 7.5;
        private const double DividerHt = 1;

        private DXListView listView;

        /// <summary>
        /// Action for item selected.
        /// </summary>
        public System.Action<Metric> ItemSelected { get; set; }

        /// <summary>
        /// Action when cancelled.
        /// </summary>
        public System.Action Cancelled { get; set; }

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public DrillBuilderMenu()
        {
            IsModal = false;
            Title = DXString.Get("metric.plural");
            PopupClosed = OnClosed;
        }

        ///********************************************************************
        /// <summary>
        /// Set the metric items.
        /// </summary>
        ///********************************************************************
        public void SetItems(List<Metric> items)
        {
            Padding = 0;
            int count = items.Count;
            double rht = DrillBuilderTemplate.RowHt;
            // Content height is every row plus a divider between each pair, capped at 7.5 rows
            // with dividers. With row height 40, five items give 40 × 5 + 1 × 4 = 204, under the
            // cap of 41 × 7.5 = 307.5. Twelve items give 491, so 307.5 is used.
            double ht = rht * count + DividerHt * (count - 1);
            double dht = (rht + DividerHt) * ScrollRows;
            ViewWidth = 250;
            ViewHeight = System.Math.Min(ht, dht);

            // On Android each metric's AndroidTapped is wired to the same handler as ItemSelected.
            // This writes onto the Metric objects passed in, which come from the season.
            if (DXDevice.IsAndroid)
            {
                foreach (Metric metric in items)
                {
                    metric.AndroidTapped = OnItemSelected;
                }
            }

            // Single selection routes a tap through OnItemSelected; both templates are built
            // non-editable.
            listView = new DXListView
            {
                Padding = 0,
                RowHeight = rht,
                Mode = DXListView.SelectMode.Single,
                ItemSpacing = DividerHt,
                ItemsSource = items,
                ItemSelected = OnItemSelected,
                ItemTemplate = new DataTemplate(() => { return new DrillBuilderTemplate(false, false); }),
                SelectedItemTemplate = new DataTemplate(() => { return new DrillBuilderTemplate(false, true); })
            };

            SetContent(listView);
        }

        ///********************************************************************
        /// <summary>
        /// Callback when an item is selected.
        /// </summary>
        ///********************************************************************
        private void OnItemSelected(object item)
        {
            // The pick is delayed by DXButton.TapDelay, and returning false makes the timer fire
            // once. The item is then passed on (null if it is not a Metric) and the menu hides.
            Device.StartTimer(DXButton.TapDelay, () =>
            {
                ItemSelected?.Invoke(item as Metric);
                Hide();
                return false;
            });
        }

        ///********************************************************************
        /// <summary>
        /// Called when popup closes.
        /// </summary>
        ///********************************************************************
        private void OnClosed()
        {
            // Forwards the popup close to Cancelled, which the builder uses to release its add
            // button.
            Cancelled?.Invoke();
        }
    }
}
