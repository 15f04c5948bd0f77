namespace jalraDex
{
	/// <summary>
	/// Per-player height row. Min and Max start at 0, shown for a player with no value, and the
	/// first value sets both; the text fields start at "--".
	/// </summary>
	public class PluginMeasureHeightData : PluginData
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
        /// Count stays 0 until values arrive, so Average is never divided early.
        /// </summary>
        public PluginMeasureHeightData()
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
