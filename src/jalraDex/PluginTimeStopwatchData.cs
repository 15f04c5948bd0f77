/*
 * Row data for the stopwatch grid: count, last elapsed time, running total and average, plus
 * display strings.
 */
namespace jalraDex
{
    public class PluginTimeStopwatchData : PluginData
    {
        public float Count { get; set; }
        public float Elapsed { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }
        public string ElapsedStr { get; set; }
        public string AverageStr { get; set; }
    }
}
