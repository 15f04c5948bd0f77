/*
 * Holds one grid row of speed figures; MinValue and MaxValue start at the float extremes so the
 * first recorded value replaces both.
 */
namespace jalraDex {
    public class PluginMeasureSpeedData : PluginData {
        public float Min { get; set; }
        public float Max { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; }

        public PluginMeasureSpeedData() {
            MinValue = float.MaxValue;
            MaxValue = float.MinValue;
        }
    }
}
