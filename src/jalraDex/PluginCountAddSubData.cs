/*
 * Grid row counting negative entries, positive entries, all entries and their sum.
 */
namespace jalraDex
{
    public class PluginCountAddSubData : PluginData
    {
        public float Subs { get; set; }
        public float Adds { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
