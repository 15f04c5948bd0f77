namespace jalraDex
{
	/// <summary>
	/// Per-player row for the length grid. Min and Max start at 0, shown for a player with no
	/// value, and the first value replaces both. The text fields show "--" until a value arrives.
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
            Total = 0;
            Average = 0;

            MinStr = "--";
            MaxStr = "--";
            TotalStr = "--";
            AverageStr = "--";
        }
    }
}
