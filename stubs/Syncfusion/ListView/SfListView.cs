// Stand-in for Syncfusion.ListView.XForms (SfListView): a view per item from the item template, sorted and grouped by its DataSource; taps select, and MoveItem/SwipeItem drag and swipe as a finger would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None = 0
    }

    public enum DragAction
    {
        Drop = 2
    }

    public enum DragStartMode
    {
        None = 0,
        OnHold = 1
    }

    public enum LoadMoreOption
    {
        None = 0
    }

    public enum Orientation
    {
        Vertical = 0
    }

    public enum SelectionMode
    {
        Single = 0,
        Multiple = 2,
        None = 3
    }

    public enum SwipeDirection
    {
        Left = 0
    }

    public enum TouchGesture
    {
        Tap = 0
    }

    public class AutoScroller
    {
        public double ScrollMargin { get; set; }
        public TimeSpan Interval { get; set; }
        public bool AllowOutsideScroll { get; set; }
    }

    public class DragDropController
    {
        /// <summary>A drop moves the item in the ItemsSource list itself.</summary>
        public bool UpdateSource { get; set; }
    }

    public class ItemDraggingEventArgs : EventArgs
    {
        public ItemDraggingEventArgs(DragAction action)
        {
            Action = action;
        }

        public DragAction Action { get; }
    }

    public class ItemSelectionChangingEventArgs : EventArgs
    {
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(IList<object> addedItems)
        {
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
    }

    public class ResetSwipeEventArgs : EventArgs
    {
    }

    public class SwipeEndedEventArgs : EventArgs
    {
        public SwipeEndedEventArgs(SwipeDirection direction, object itemData)
        {
            SwipeDirection = direction;
            ItemData = itemData;
        }

        public SwipeDirection SwipeDirection { get; }
        public object ItemData { get; }
    }

    public class ListViewBase : ContentView
    {
        // The list's swipe args, also under this name, so that in list subclasses it wins over Xamarin.Forms.SwipeEndedEventArgs.
        public class SwipeEndedEventArgs : Syncfusion.ListView.XForms.SwipeEndedEventArgs
        {
            public SwipeEndedEventArgs(SwipeDirection direction, object itemData) : base(direction, itemData)
            {
            }
        }
    }

    public class SfListView : ListViewBase, IDisposable
    {
        readonly StackLayout stack = new StackLayout { Spacing = 0 };
        readonly List<object> selected = new List<object>();
        List<object> shown = new List<object>();
        object itemsSource;
        object swiped;
        bool disposed;
        DataTemplate itemTemplate;
        DataTemplate selectedItemTemplate;

        public SfListView()
        {
            DataSource.Changed += (sender, args) => Build();
            Content = new ScrollView { Content = stack };
        }

        public object ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= OnSourceChanged;
                }
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged now)
                {
                    now.CollectionChanged += OnSourceChanged;
                }
                Build();
            }
        }

        /// <summary>A DataTemplate or a DataTemplateSelector; each item's view has the item as its binding context.</summary>
        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; Build(); } }

        public DataTemplate SelectedItemTemplate { get => selectedItemTemplate; set { selectedItemTemplate = value; Build(); } }

        /// <summary>Shown beside an item that was swiped left.</summary>
        public DataTemplate RightSwipeTemplate { get; set; }

        public Syncfusion.DataSource.DataSource DataSource { get; } = new Syncfusion.DataSource.DataSource();

        public SelectionMode SelectionMode { get; set; }
        public TouchGesture SelectionGesture { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public DragStartMode DragStartMode { get; set; }
        public DragDropController DragDropController { get; } = new DragDropController();
        public AutoScroller AutoScroller { get; } = new AutoScroller();
        public bool AllowSwiping { get; set; }
        public double SwipeOffset { get; set; }
        public double SwipeThreshold { get; set; }
        public Thickness ItemSpacing { get; set; }
        public double ItemSize { get; set; } = -1;
        public Orientation Orientation { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public LoadMoreOption LoadMoreOption { get; set; }
        public bool IsStickyGroupHeader { get; set; }
        public bool IsScrollingEnabled { get; set; }
        public bool IsScrollBarVisible { get; set; }

        public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<ItemDraggingEventArgs> ItemDragging;
        public event EventHandler<SwipeEndedEventArgs> SwipeEnded;
        public event EventHandler<ResetSwipeEventArgs> SwipeReset;

        public void RefreshView()
        {
            Build();
        }

        /// <summary>
        /// The range and reload arguments are ignored, and the whole list is rebuilt. Syncfusion
        /// refreshes only the items in the given range.
        /// </summary>
        public void RefreshListViewItem(int from = -1, int to = -1, bool reload = false)
        {
            Build();
        }

        /// <summary>
        /// The animated argument is ignored: the row is rebuilt at once without its swipe view.
        /// </summary>
        public void ResetSwipe(bool animated = true)
        {
            if (swiped == null)
            {
                return;
            }
            swiped = null;
            Build();
            SwipeReset?.Invoke(this, new ResetSwipeEventArgs());
        }

        /// <summary>The position of the item whose row holds the element, or -1 (for the host, which drags and swipes rows).</summary>
        public int IndexOf(Element element)
        {
            for (; element != null && element.Parent != stack; element = element.Parent)
            {
            }
            return element is Grid row ? shown.IndexOf(row.Children[0].BindingContext) : -1;
        }

        /// <summary>Drags the item shown at position from and drops it at position to (for the host; a finger would hold and drag); false when the list does not drag.</summary>
        public bool MoveItem(int from, int to)
        {
            if (!IsEnabled || DragStartMode == DragStartMode.None || from < 0 || from >= shown.Count)
            {
                return false;
            }
            var item = shown[from];
            // Only a single Drop event is raised, and its args carry no item or indexes.
            // Syncfusion raises Start, Dragging and Drop with the old and new index and lets a
            // handler cancel.
            ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.Drop));
            if (DragDropController.UpdateSource && itemsSource is IList list)
            {
                list.Remove(item);
                list.Insert(Math.Max(0, Math.Min(to, list.Count)), item);
            }
            Build();
            return true;
        }

        /// <summary>Swipes the item shown at position index to the left, revealing the right swipe template (for the host; a finger would swipe); false when the list does not swipe.</summary>
        public bool SwipeItem(int index)
        {
            if (!IsEnabled || !AllowSwiping || index < 0 || index >= shown.Count)
            {
                return false;
            }
            swiped = shown[index];
            Build();
            SwipeEnded?.Invoke(this, new SwipeEndedEventArgs(SwipeDirection.Left, swiped));
            return true;
        }

        public void Dispose()
        {
            ItemsSource = null;
            disposed = true;
            stack.Children.Clear();
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Build();
        }

        /// <summary>
        /// Each change rebuilds a view for every item, with no recycling, unlike Syncfusion's list
        /// view, which virtualizes its items.
        /// </summary>
        void Build()
        {
            if (disposed)
            {
                return;
            }
            stack.Children.Clear();
            var groups = DataSource.Apply(itemsSource as IEnumerable);
            shown = groups.SelectMany(g => g.Value).ToList();
            selected.RemoveAll(item => !shown.Contains(item));
            if (swiped != null && !shown.Contains(swiped))
            {
                swiped = null;
            }
            bool grouped = DataSource.GroupDescriptors.Count > 0;
            foreach (var group in groups)
            {
                if (grouped)
                {
                    stack.Children.Add(new Label { Text = group.Key?.ToString(), Padding = new Thickness(5, 2) });
                }
                foreach (var item in group.Value)
                {
                    stack.Children.Add(Row(item));
                }
            }
        }

        View Row(object item)
        {
            bool isSelected = selected.Contains(item);
            var template = isSelected && selectedItemTemplate != null ? selectedItemTemplate : itemTemplate;
            var view = SfViews.Create(template, item, this) ?? new Label { Text = item?.ToString(), BindingContext = item };
            var row = new Grid { ColumnSpacing = 0, RowSpacing = 0, Margin = ItemSpacing };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            row.Children.Add(view, 0, 0);
            if (ItemSize > 0)
            {
                row.HeightRequest = ItemSize;
            }
            if (isSelected && selectedItemTemplate == null)
            {
                row.BackgroundColor = SelectionBackgroundColor;
            }
            if (item == swiped)
            {
                var swipe = SfViews.Create(RightSwipeTemplate, item, this);
                if (swipe != null)
                {
                    swipe.WidthRequest = SwipeOffset;
                    row.Children.Add(swipe, 1, 0);
                }
            }
            // Selection always follows a tap, whatever SelectionGesture holds. Syncfusion can also
            // select on hold or double tap.
            SfViews.OnTap(row, () => Tap(item));
            return row;
        }

        void Tap(object item)
        {
            if (!IsEnabled || SelectionMode == SelectionMode.None || (SelectionMode == SelectionMode.Single && selected.Contains(item)))
            {
                return;
            }
            // These args carry nothing and can't cancel the change. Syncfusion's changing args
            // list the added and removed items and have Cancel.
            SelectionChanging?.Invoke(this, new ItemSelectionChangingEventArgs());
            var added = new List<object>();
            if (!(SelectionMode == SelectionMode.Multiple && selected.Remove(item)))
            {
                if (SelectionMode == SelectionMode.Single)
                {
                    selected.Clear();
                }
                selected.Add(item);
                added.Add(item);
            }
            Build();
            // In Multiple mode, tapping a selected item removes it but reports an empty added list
            // and no removed items. Syncfusion's changed args also carry RemovedItems.
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(added));
        }
    }
}
