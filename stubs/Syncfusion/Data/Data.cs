// Stand-in for Syncfusion.Data (Syncfusion data library): the sort direction and sort mode of the data
// grid's columns, and the record that wraps one item of the grid's view.
namespace Syncfusion.Data
{
    public enum ListSortDirection
    {
        Ascending = 0,
        Descending = 1
    }

    /// <summary>How a column sorts: by its values (Default) or by the text it shows (Display).</summary>
    public enum DataReflectionMode
    {
        Default = 0,
        Display = 1
    }

    public class RecordEntry
    {
        internal RecordEntry(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }
}
