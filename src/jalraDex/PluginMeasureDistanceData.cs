/*
 * Holds one distance grid row: how many values and their summed total.
 */
namespace jalraDex
{
	public class PluginMeasureDistanceData : PluginData
	{
        public float Count { get; set; }
        public float Total { get; set; }
    }
}
