namespace jalraDex {
    /// <summary>
    /// Min and Max start at 0, shown for a player with no value; the first value replaces both.
    /// </summary>
    public class PluginMeasureWeightData : PluginData {
        public float Min { get; set; }
        public float Max { get; set; }
        public float Count { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }
    }
}
