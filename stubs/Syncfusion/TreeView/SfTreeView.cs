// Stand-in for Syncfusion.XForms.TreeView (SfTreeView): nodes built from the items source through the child property, a row view per visible node; a tap selects the node and expands or collapses it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Stubs;
using Syncfusion.TreeView.Engine;
using Xamarin.Forms;

namespace Syncfusion.XForms.TreeView
{
    public enum AutoExpandMode
    {
        None = 0
    }

    public enum ExpandActionTarget
    {
        Node = 0
    }

    public enum ExpanderPosition
    {
        Start = 0
    }

    public enum ItemTemplateContextType
    {
        Node = 0
    }

    public enum NotificationSubscriptionMode
    {
        PropertyChange = 0
    }

    public enum TreeNodePopulationMode
    {
        Instant = 0
    }

    /// <summary>
    /// Only the added items are carried, while Syncfusion's selection arguments also give the
    /// removed items.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(IList<object> addedItems)
        {
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
    }

    public class TreeViewLoadedEventArgs : EventArgs
    {
    }

    public class TreeViewBase : ContentView
    {
        // The tree's own selection modes, under this name so that in tree subclasses it wins over Xamarin.Forms.SelectionMode.
        public enum SelectionMode
        {
            Single = 0
        }
    }

    public class SfTreeView : TreeViewBase
    {
        readonly StackLayout stack = new StackLayout { Spacing = 0 };
        readonly List<TreeViewNode> nodes = new List<TreeViewNode>();
        readonly Dictionary<TreeViewNode, View> rows = new Dictionary<TreeViewNode, View>();
        IEnumerable itemsSource;
        bool loaded;

        public SfTreeView()
        {
            SelectedItems.CollectionChanged += (sender, args) => Build();
            Content = stack;
        }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                nodes.Clear();
                rows.Clear();
                if (value != null)
                {
                    nodes.AddRange(value.Cast<object>().Select(item => Node(item, 0)));
                }
                Build();
                Load();
            }
        }

        /// <summary>The property of each item that holds its children.</summary>
        public string ChildPropertyName { get; set; }

        /// <summary>A DataTemplate or DataTemplateSelector; each row's binding context is its TreeViewNode.</summary>
        public DataTemplate ItemTemplate { get; set; }

        public IList<TreeViewNode> Nodes => nodes;
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public SelectionMode SelectionMode { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public double ItemHeight { get; set; } = 40;
        public double ExpanderWidth { get; set; } = 32;
        public double Indentation { get; set; } = 40;
        /// <summary>
        /// This is only stored. Nodes are built once, when ItemsSource is set, so later changes in
        /// the items or their child collections reach the tree only when ItemsSource is set again.
        /// Syncfusion's tree can watch the items for such changes.
        /// </summary>
        public NotificationSubscriptionMode NotificationSubscriptionMode { get; set; }
        public TreeNodePopulationMode NodePopulationMode { get; set; }
        public ExpanderPosition ExpanderPosition { get; set; }
        public ExpandActionTarget ExpandActionTarget { get; set; }
        public AutoExpandMode AutoExpandMode { get; set; }
        public bool IsAnimationEnabled { get; set; }
        public ItemTemplateContextType ItemTemplateContextType { get; set; }

        /// <summary>Raised once the tree has its nodes and sits in a layout.</summary>
        public event EventHandler<TreeViewLoadedEventArgs> Loaded;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public void ExpandNode(TreeViewNode node)
        {
            node.IsExpanded = true;
            Build();
        }

        public void CollapseNode(TreeViewNode node)
        {
            node.IsExpanded = false;
            Build();
        }

        public void RefreshView()
        {
            rows.Clear();
            Build();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            Load();
        }

        void Load()
        {
            if (!loaded && Parent != null && itemsSource != null)
            {
                loaded = true;
                Loaded?.Invoke(this, new TreeViewLoadedEventArgs());
            }
        }

        TreeViewNode Node(object item, int level)
        {
            var node = new TreeViewNode(item, level);
            if (!string.IsNullOrEmpty(ChildPropertyName) && SfViews.Property(item, ChildPropertyName) is IEnumerable children)
            {
                node.ChildNodes.AddRange(children.Cast<object>().Select(child => Node(child, level + 1)));
            }
            return node;
        }

        void Build()
        {
            stack.Children.Clear();
            Add(nodes);
        }

        void Add(IEnumerable<TreeViewNode> level)
        {
            foreach (var node in level)
            {
                if (!rows.TryGetValue(node, out var row))
                {
                    row = Row(node);
                    rows[node] = row;
                }
                ((Label)((Grid)row).Children[0]).Text = node.HasChildNodes ? (node.IsExpanded ? "-" : "+") : null;
                row.BackgroundColor = SelectedItems.Contains(node.Content) ? SelectionBackgroundColor : Color.Default;
                stack.Children.Add(row);
                if (node.IsExpanded)
                {
                    Add(node.ChildNodes);
                }
            }
        }

        View Row(TreeViewNode node)
        {
            var row = new Grid { ColumnSpacing = 0, RowSpacing = 0, HeightRequest = ItemHeight, Padding = new Thickness(node.Level * Indentation, 0, 0, 0) };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = ExpanderWidth });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            row.Children.Add(new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center }, 0, 0);
            var view = SfViews.Create(ItemTemplate, node, this) ?? new Label { Text = node.Content?.ToString() };
            row.Children.Add(view, 1, 0);
            SfViews.OnTap(row, () => Tap(node));
            return row;
        }

        void Tap(TreeViewNode node)
        {
            if (!IsEnabled)
            {
                return;
            }
            if (node.HasChildNodes)
            {
                node.IsExpanded = !node.IsExpanded;
            }
            if (SelectedItems.Contains(node.Content))
            {
                Build();
                return;
            }
            SelectedItems.Clear();
            SelectedItems.Add(node.Content);
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(new List<object> { node.Content }));
        }
    }
}
