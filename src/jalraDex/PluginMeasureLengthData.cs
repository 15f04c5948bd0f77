namespace jalraDex
{
	/// <summary>
	/// Per-player row for the length grid. Min and Max start at opposite extremes so the first
	/// value replaces both. The text fields show "--" until a value arrives.
	/// </summary>
	public class PluginMeasureLengthData : PluginData
	{
        public float Count { get; set; }
        public float Min { get; set; }
        public float Max { get; set; }
        public float Total { get; set; }
        public float Average { get; set; }

        public string MinStr { get; set; }
        public string MaxStr { get; set; }
        public string TotalStr { get; set; }
        public string AverageStr { get; set; }

        /// <summary>
        /// Count keeps its default of 0, so Average is never divided before the first value.
        /// </summary>
        public PluginMeasureLengthData()
		{
            Min = float.MaxValue;
            Max = float.MinValue;
            Total = 0;
            Average = 0;

            MinStr = "--";
            MaxStr = "--";
            TotalStr = "--";
            AverageStr = "--";
        }
    }
}
