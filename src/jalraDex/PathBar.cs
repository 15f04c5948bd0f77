/*
 * Shows a horizontally scrolling breadcrumb of text buttons that mirrors the shell's page stack.
 * Push appends a crumb and Pop removes one, and tapping an earlier crumb pops both the breadcrumb
 * and the page stack back to that level. The items list and the layout's child views must stay in
 * step: the first crumb is a single button, and each later crumb adds an arrow icon before its
 * button. So n items occupy 2n−1 views.
 */
using System.Collections.Generic;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class PathBar : DXContent
    {
        private const double BaseHt = 40;

        private static readonly Thickness BasePad = new Thickness(5, 0);
        private static readonly Color ActiveColor = DXStyle.Light2;
        private static readonly Color InactiveColor = DXStyle.Dark4;
        private static readonly Color ArrowColor = DXStyle.Dark4;

        private readonly DXScroll scroll;
        private readonly DXStackLayout layout;
        private readonly List<PathBarItem> items;

        /// <summary>
        /// Write-only property; disabling the bar also dims it to 30% opacity.
        /// </summary>
        public bool IsBarEnabled
        {
            set { Enable(value); }
        }

        public PathBar()
        {
            Color = DXStyle.Dark2;

            scroll = new DXScroll()
            {
                BackgroundColor = DXStyle.Dark2,
                Orientation = ScrollOrientation.Horizontal,
                Padding = DXUtils.NoPadding
            };

            layout = new DXStackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = DXUtils.NoPadding,
                Spacing = 0
            };

            scroll.Content = layout;
            Content = scroll;

            items = new List<PathBarItem>();
        }

        public void ClearAll()
        {
            // Clears the list and the views together so that they never get out of step.
            items.Clear();
            layout.Clear();
        }

        public void Push(PathBarItem item)
        {
            var iOS = DXDevice.IsIOS;
            var tabWide = DXDevice.IsTabletWide;
            var count = items.Count;

            // Only crumbs after the first get an arrow, and the crumb that was active is switched
            // to its inactive style.
            if (count > 0)
            {
                var icon = new DXIcon()
                {
                    Margin = new Thickness(8, 4, 0, 0),
                    Resource = "forward_ios",
                    IconColor = ArrowColor,
                    Size = 15,
                    Vertical = LayoutOptions.Center
                };
                layout.Add(icon);

                var active = items[count - 1];
                // The previous button takes the new item's InactiveText, so an item's InactiveText
                // labels the crumb before it. Pop applies the same rule.
                active.Button.Text = item.InactiveText;
                active.Button.TextColor = InactiveColor;
            }

            var button = new DXTextButton()
            {
                Padding = 5,
                Text = item.ActiveText,
                Data = count,
                TextColor = ActiveColor,
                Font = TorvoVik.UI.Control.DXLabel.FontType.RobotoBold,
                Size = 15,
                Margin = iOS ? DXUtils.NoPadding : DXUtils.Top(tabWide ? -5 : -2)
            };

            button.ButtonTapped += OnButtonTapped;

            layout.Add(button);

            item.Index = count;
            item.Button = button;
            items.Add(item);

            // Scrolls without animation so the newest crumb is visible.
            scroll.ScrollToView(button, false);
        }

        public void Pop()
        {
            // The first crumb is never popped, because it has no arrow for InternalPop to remove.
            if (items.Count > 1)
            {
                InternalPop();
                var last = items.Count;

                var upper = items[last - 1];
                var button = upper.Button;
                button.Text = upper.ActiveText;
                button.TextColor = ActiveColor;

                // With one crumb left, there is no lower crumb to restyle.
                if (last > 1)
                {
                    var lower = items[last - 2].Button;
                    lower.Text = upper.InactiveText;
                    lower.TextColor = InactiveColor;
                }

                scroll.ScrollToView(button, false);
            }
        }

        private void Enable(bool enabled)
        {
            IsEnabled = enabled;
            Opacity = enabled ? 1 : 0.3;
        }

        /// <summary>
        /// Removes the last item together with its button and the arrow before it. This is valid
        /// only when more than one item exists.
        /// </summary>
        private void InternalPop()
        {
            items.RemoveAt(items.Count - 1);
            layout.RemoveLast();
            layout.RemoveLast();
        }

        public double GetViewHt()
        {
            // BasePad adds 5 points on the left and right and nothing vertically, so the height is
            // 40 plus the safe-area padding.
            Padding = DXUtils.AddPadding(BasePad, DXDevice.SafeAreaLRB());
            return BaseHt + Padding.VerticalThickness;
        }

        private void OnButtonTapped(object data)
        {
            var index = (int)data;
            var count = items.Count;

            // Tapping the active last crumb does nothing. Example: with 5 crumbs and crumb 1
            // tapped, the loop pops 2 without restyling, then Pop removes a third and restyles
            // crumb 1 as active. The page stack is popped 3 times without animation, then
            // refreshed.
            if (index < count - 1)
            {
                var pageStack = Shell.Instance.PageStack;

                for (var i = count - index - 2; i > 0; i--)
                {
                    InternalPop();
                    pageStack.Pop(false);
                }

                Pop();
                pageStack.Pop(false);
                pageStack.Refresh();
            }
        }
    }

    public class PathBarItem
    {
        public string ActiveText { get; set; }
        public string InactiveText { get; set; }
        public int Index { get; set; }
        public DXTextButton Button { get; set; }
    }
}
