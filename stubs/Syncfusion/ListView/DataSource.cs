// Stand-in for Syncfusion.DataSource (the list view's DataSource): sort and group descriptors, really applied to what the list shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Stubs;

namespace Syncfusion.DataSource
{
    public enum ListSortDirection
    {
        Ascending = 0
    }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    public class GroupDescriptor
    {
        public string PropertyName { get; set; }
    }

    public class DataSource
    {
        public DataSource()
        {
            SortDescriptors.CollectionChanged += (sender, args) => Changed?.Invoke(this, EventArgs.Empty);
            GroupDescriptors.CollectionChanged += (sender, args) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();

        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        internal event EventHandler Changed;

        /// <summary>The items in the order shown, in groups (a single group with a null key when ungrouped).</summary>
        internal List<KeyValuePair<object, List<object>>> Apply(IEnumerable source)
        {
            IEnumerable<object> items = source?.Cast<object>() ?? Enumerable.Empty<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (var sort in SortDescriptors)
            {
                Func<object, object> key = item => SfViews.Property(item, sort.PropertyName);
                sorted = sorted == null ? items.OrderBy(key) : sorted.ThenBy(key);
            }
            var list = (sorted ?? items).ToList();
            // Only the first group descriptor is used, giving a single grouping level.
            // Syncfusion's DataSource nests a level for each group descriptor.
            var group = GroupDescriptors.FirstOrDefault();
            if (group == null)
            {
                return new List<KeyValuePair<object, List<object>>> { new KeyValuePair<object, List<object>>(null, list) };
            }
            return list.GroupBy(item => SfViews.Property(item, group.PropertyName))
                .OrderBy(g => g.Key)
                .Select(g => new KeyValuePair<object, List<object>>(g.Key, g.ToList()))
                .ToList();
        }
    }
}
