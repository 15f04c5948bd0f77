namespace jalraDex {
    /// <summary>
    /// Min and Max start at the extremes so the first value replaces both.
    /// </summary>
    public class PluginMeasureWeightData : PluginData {
        public float Min { get; set; }
        public float Max { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }

        public PluginMeasureWeightData() {
            Min = float.MaxValue;
            Max = float.MinValue;
        }
    }
}
