/*
 * Grid row for the count-add grid: tap count and summed value.
 */
namespace jalraDex
{
    public class PluginCountAddData : PluginData
    {
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
