// Stand-in for the Syncfusion controls' common plumbing: views from templates, taps, and the picker column that `pick` chooses in.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Stubs
{
    internal static class SfViews
    {
        /// <summary>The view a template (or template selector) makes for an item; null when there is no template.</summary>
        public static View Create(DataTemplate template, object item, BindableObject container, bool bind = true)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, container);
            }
            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
            {
                return null;
            }
            Detach(view);
            if (bind)
            {
                view.BindingContext = item;
            }
            return view;
        }

        /// <summary>Takes a view out of the layout it sits in, so that it can be placed again (templates may hand back one view every time).</summary>
        public static void Detach(View view)
        {
            switch (view.Parent)
            {
                case Layout<View> layout:
                    layout.Children.Remove(view);
                    break;
                case ContentView content when content.Content == view:
                    content.Content = null;
                    break;
                case ScrollView scroll when scroll.Content == view:
                    scroll.Content = null;
                    break;
            }
        }

        public static void OnTap(View view, Action action)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, args) => action();
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>A property's value read by name (DisplayMemberPath, sort and group descriptors, the tree's child property).</summary>
        public static object Property(object item, string name)
        {
            if (item == null || string.IsNullOrEmpty(name))
            {
                return item;
            }
            return item.GetType().GetProperty(name)?.GetValue(item);
        }
    }

    /// <summary>One wheel of a picker: shows its header and chosen item; `pick HEADER ITEM` chooses in it.</summary>
    internal class SfPickColumn : StackLayout, IPickTarget
    {
        readonly Label header = new Label();
        readonly Label selected = new Label();
        readonly List<object> values;
        readonly Func<object, string> text;
        readonly Action<int> picked;

        public SfPickColumn(string title, IEnumerable<object> values, Func<object, string> text, Action<int> picked)
        {
            this.values = values.ToList();
            this.text = text;
            this.picked = picked;
            Spacing = 0;
            header.Text = title;
            header.IsVisible = title != null;
            Children.Add(header);
            Children.Add(selected);
        }

        public int Index { get; private set; } = -1;

        public object Value => Index >= 0 && Index < values.Count ? values[Index] : null;

        public bool ShowHeader { set => header.IsVisible = value && header.Text != null; }

        public string Hint => header.Text;

        public IList<string> Items => values.Select(text).ToList();

        /// <summary>Shows the item at index (or none) without reporting it.</summary>
        public void Show(int index)
        {
            Index = index;
            selected.Text = Value == null ? null : text(Value);
        }

        public int IndexOf(object value) => values.FindIndex(v => Equals(v, value));

        public void Pick(int index)
        {
            Show(index);
            picked(index);
        }
    }
}
