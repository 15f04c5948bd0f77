/*
 * Builds and runs a three-level help browser. It is a tree view of categories, optional
 * subcategories and playable topics, all read from keyed string lookup lists. The constructor only
 * configures the control and hooks its events, so Init must be called to fill ItemsSource. A leaf
 * is a node with no SubData; choosing one through the tree's selection event or through an Android
 * tap handler reaches HandleSelect, which checks connectivity and opens a HelpPlayer. Closing the
 * player clears the selection, and every HelpTreeData keeps a reference to its tree so item
 * templates can reach it from a node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Syncfusion.TreeView.Engine;
using Syncfusion.XForms.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace jalraDex
{
    public class HelpTree : SfTreeView
    {
        /// <summary>
        /// The player opened by the latest leaf selection; each selection creates a new one.
        /// </summary>
        HelpPlayer player;

        public HelpTree()
        {
            // The tree listens to item PropertyChanged notifications, which HelpTreeData raises
            // for Viewed.
            NotificationSubscriptionMode = NotificationSubscriptionMode.PropertyChange;
            // Child nodes are built from SubData up front rather than when a node is first
            // expanded.
            NodePopulationMode = TreeNodePopulationMode.Instant;
            ExpanderPosition = ExpanderPosition.Start;
            ExpandActionTarget = ExpandActionTarget.Node;
            AutoExpandMode = AutoExpandMode.None;
            IsAnimationEnabled = true;
            SelectionMode = SelectionMode.Single;
            SelectionBackgroundColor = DXStyle.Light2;
            ItemHeight = 35;
            ExpanderWidth = 20;
            Indentation = 10;
            // Children are read from SubData; a null SubData marks a leaf topic, which
            // HandleSelect relies on.
            ChildPropertyName = nameof(HelpTreeData.SubData);
            // Templates bind to a TreeViewNode rather than to the data, hence the "Content."
            // prefix in their bindings and the node casts in the tap handlers.
            ItemTemplateContextType = ItemTemplateContextType.Node;
            ItemTemplate = new HelpTreeSelector();
            Loaded += OnLoaded;
            SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// Reads the "help" list for categories, then "help.c" for each category key c; each entry
        /// t becomes a subcategory if "help.c.t" has items, otherwise a topic placed directly under
        /// the category. Example: category key a with entry b whose list "help.a.b" holds item x
        /// gives a topic keyed "a.b.x"; if "help.a.b" is empty, b itself becomes topic "a.b".
        /// Calling Init again replaces ItemsSource with a freshly built collection.
        /// </summary>
        public void Init()
        {
            ObservableCollection<HelpTreeData> categories = new ObservableCollection<HelpTreeData>();
            foreach (DXListItem item in DXString.GetLookupList("help"))
            {
                string ckey = item.Key;
                HelpTreeData category = new HelpTreeData { Tree = this, Name = item.Value };
                category.SubData = new ObservableCollection<HelpTreeData>();
                foreach (DXListItem entry in DXString.GetLookupList("help." + ckey))
                {
                    string tkey = entry.Key;
                    List<DXListItem> tlist = DXString.GetLookupList("help." + ckey + "." + tkey);
                    // A non-empty third-level list turns the entry into a subcategory whose own
                    // value is used only as a display name.
                    if (tlist.Count > 0)
                    {
                        HelpTreeData subcategory = new HelpTreeData
                        { Tree = this, Name = entry.Value };
                        subcategory.SubData = new ObservableCollection<HelpTreeData>();
                        foreach (DXListItem topicItem in tlist)
                        {
                            HelpTreeData subtopic = CreateTopic(ckey + "." + tkey, topicItem);
                            subcategory.SubData.Add(subtopic);
                        }
                        category.SubData.Add(subcategory);
                    }
                    else
                    {
                        // Without a third level, the entry's value is parsed as a topic keyed
                        // under the category alone.
                        HelpTreeData topic = CreateTopic(ckey, entry);
                        category.SubData.Add(topic);
                    }
                }
                categories.Add(category);
            }
            // Assigned once, after the whole hierarchy is built.
            ItemsSource = categories;
        }

        /// <summary>
        /// The key is baseKey plus the item key. The value is split on '|' into name, duration and
        /// optionally a video id and signature, so it needs at least two fields, and four whenever
        /// there are more than two. Viewed starts true when the current user's Help collection
        /// already contains the full key.
        /// </summary>
        private HelpTreeData CreateTopic(string baseKey, DXListItem item)
        {
            String key = baseKey + "." + item.Key;
            String[] tvalue = item.Value.Split("|");
            HelpTreeData topic = new HelpTreeData {
                Tree = this,
                Key = key,
                Viewed = Shell.CurrentUser.Help.Contains(key),
                Name = tvalue[0],
                Duration = tvalue[1]
            };
            if (tvalue.Length > 2)
            {
                topic.VideoId = tvalue[2];
                topic.VideoSig = tvalue[3];
            }
            return topic;
        }

        /// <summary>
        /// The connectivity check comes first, so going offline shows a network error and stops
        /// even for category nodes. Only leaves, whose SubData is null, open a player; categories
        /// and subcategories pass through without action here. The new player calls OnPlayerClosed
        /// when it closes.
        /// </summary>
        public void HandleSelect(HelpTreeData data)
        {
            if (!DXData.HasConnection())
            {
                TorvoVik.UI.Alert.DXAlert.ShowNetworkError("net.err.help", null);
                return;
            }
            if (data.SubData == null)
            {
                player = new HelpPlayer { Closed = OnPlayerClosed };
                player.Show(data);
            }
        }

        private void OnLoaded(object sender, TreeViewLoadedEventArgs args)
        {
            // Expands the first root node, so Init must have supplied at least one category before
            // the tree loads.
            ExpandNode(Nodes[0]);
        }

        /// <summary>
        /// In single selection mode only the first added item matters; events that add nothing,
        /// such as a cleared selection, are ignored.
        /// </summary>
        private void OnSelectionChanged(object sender, ItemSelectionChangedEventArgs args)
        {
            if (args.AddedItems == null || args.AddedItems.Count == 0)
            {
                return;
            }
            HelpTreeData data = args.AddedItems[0] as HelpTreeData;
            if (data == null)
            {
                return;
            }
            HandleSelect(data);
        }

        /// <summary>
        /// Clearing the selection lets a later pick of the same topic raise SelectionChanged again;
        /// on Android the view is also refreshed.
        /// </summary>
        private void OnPlayerClosed()
        {
            SelectedItems.Clear();
            if (DXDevice.IsAndroid)
            {
                RefreshView();
            }
        }
    }

    /// <summary>
    /// Data for a node at any level: categories and subcategories use Name and SubData, while
    /// topics add Key, Viewed, Duration and the optional video fields. Only Viewed raises
    /// PropertyChanged; the other properties are set once while Init and CreateTopic build the
    /// tree.
    /// </summary>
    public class HelpTreeData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool viewed;

        /// <summary>
        /// Back reference that the templates' tap handlers use to reach the owning tree.
        /// </summary>
        public HelpTree Tree { get; set; }

        /// <summary>
        /// Full dotted key, set only for topics and matched against the user's Help collection.
        /// </summary>
        public string Key { get; set; }

        public bool Viewed
        {
            get => viewed;
            set { viewed = value; RaiseOnPropertyChanged(nameof(Viewed)); }
        }

        public string Name { get; set; }

        public string Duration { get; set; }

        public string VideoId { get; set; }

        public string VideoSig { get; set; }

        /// <summary>
        /// Null for topics; a non-null collection marks a category or subcategory.
        /// </summary>
        public ObservableCollection<HelpTreeData> SubData { get; set; }
        
        private void RaiseOnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Header row showing a 20-point name bound through the node's Content. On Android a tap
    /// toggles the node's expansion directly, using the tree reached through HelpTreeData.Tree.
    /// </summary>
    public class HelpTemplate : DXGridLayout
    {
        public HelpTemplate()
        {
            BackgroundColor = DXStyle.Light4;
            Padding = new Thickness(10, 0);
            DXLabel name = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 20,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            name.SetBinding(Label.TextProperty, new Binding("Content.Name"));
            Add(name, 0, 0);
            if (DXDevice.IsAndroid)
            {
                Tapped += OnTapped;
            }
        }

        private void OnTapped(object sender, MR.Gestures.TapEventArgs args)
        {
            // The sender's BindingContext is a TreeViewNode because the tree uses node context; an
            // expanded node collapses and any other node expands.
            DXGridLayout layout = sender as DXGridLayout;
            TreeViewNode node = layout.BindingContext as TreeViewNode;
            HelpTreeData data = node.Content as HelpTreeData;
            HelpTree tree = data.Tree;
            if (node.IsExpanded)
            {
                tree.CollapseNode(node);
            }
            else
            {
                tree.ExpandNode(node);
            }
        }
    }

    /// <summary>
    /// Same layout and Android tap toggle as HelpTemplate, with a smaller 17-point name.
    /// </summary>
    public class HelpTemplateCategory : DXGridLayout
    {
        public HelpTemplateCategory()
        {
            BackgroundColor = DXStyle.Light4;
            Padding = new Thickness(10, 0);
            DXLabel name = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 17,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            name.SetBinding(Label.TextProperty, new Binding("Content.Name"));
            Add(name, 0, 0);
            if (DXDevice.IsAndroid)
            {
                Tapped += OnTapped;
            }
        }

        private void OnTapped(object sender, MR.Gestures.TapEventArgs args)
        {
            DXGridLayout layout = sender as DXGridLayout;
            TreeViewNode node = layout.BindingContext as TreeViewNode;
            HelpTreeData data = node.Content as HelpTreeData;
            HelpTree tree = data.Tree;
            if (node.IsExpanded)
            {
                tree.CollapseNode(node);
            }
            else
            {
                tree.ExpandNode(node);
            }
        }
    }

    public class HelpTemplateTopic : DXGridLayout
    {
        /// <summary>
        /// Topic row with three columns: a fixed 24-wide icon column, a star column for the
        /// word-wrapped name and an auto-sized column for the duration.
        /// </summary>
        public HelpTemplateTopic()
        {
            // Marks the grid headless so Xamarin.Forms may omit its native container, which suits
            // a transparent background.
            CompressedLayout.SetIsHeadless(this, true);
            BackgroundColor = DXStyle.Transparent;
            Padding = new Thickness(5, 0);
            RowSpacing = 0;
            ColumnSpacing = 5;
            double isize = 24;
            AddFixedColumn(isize);
            AddStarColumn();
            AddAutoColumn();
            DXIcon playIcon = new DXIcon
            {
                Size = isize,
                Margin = new Thickness(0, 3, 0, 0),
                Resource = "play_outline",
                IconColor = DXStyle.Positive,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            Add(playIcon, 0, 0);
            DXIcon watchedIcon = new DXIcon
            {
                IsVisible = false,
                Size = isize,
                Margin = new Thickness(0, 3, 0, 0),
                Resource = "play_outline",
                IconColor = DXStyle.Light1,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            // Both icons share cell 0,0; this light copy is added second, so when Viewed is true
            // it covers the positive-colored icon and marks the topic as watched.
            watchedIcon.SetBinding(IsVisibleProperty, new Binding("Content.Viewed"));
            Add(watchedIcon, 0, 0);
            DXLabel name = new DXLabel
            {
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 15,
                TextColor = DXStyle.Dark1,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            name.SetBinding(Label.TextProperty, new Binding("Content.Name"));
            Add(name, 1, 0);
            DXLabel duration = new DXLabel
            {
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 12,
                TextColor = DXStyle.Dark4,
                Margin = new Thickness(0, 3, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };
            duration.SetBinding(Label.TextProperty, new Binding("Content.Duration"));
            Add(duration, 2, 0);
            if (DXDevice.IsAndroid)
            {
                Tapped += OnTapped;
            }
        }

        /// <summary>
        /// On Android a topic tap goes straight to HandleSelect instead of going through the tree's
        /// selection.
        /// </summary>
        private void OnTapped(object sender, MR.Gestures.TapEventArgs args)
        {
            DXGridLayout layout = sender as DXGridLayout;
            TreeViewNode node = layout.BindingContext as TreeViewNode;
            HelpTreeData data = node.Content as HelpTreeData;
            HelpTree tree = data.Tree;
            tree.HandleSelect(data);
        }
    }
}
