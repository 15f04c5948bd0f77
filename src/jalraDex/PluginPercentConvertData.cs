/*
 * Holds one grid row that counts attempt and conversion stats, together with their conversion
 * ratio.
 */
namespace jalraDex {
    public class PluginPercentConvertData : PluginData {
        public float Attempts { get; set; }
        public float Conversions { get; set; }
        public float Count { get; set; }
        public float Percent { get; set; }
    }
}
