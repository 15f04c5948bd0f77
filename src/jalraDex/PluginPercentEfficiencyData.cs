/*
 * Grid row holding attempt, conversion and error tallies, their combined count, and three ratios
 * of those tallies to the count.
 */
namespace jalraDex
{
    public class PluginPercentEfficiencyData : PluginData
    {
        public float Attempts { get; set; }
        public float Conversions { get; set; }
        public float Errors { get; set; }
        public float Count { get; set; }
        public float ErrorPct { get; set; }
        public float ConversionPct { get; set; }
        public float EfficiencyPct { get; set; }
    }
}
