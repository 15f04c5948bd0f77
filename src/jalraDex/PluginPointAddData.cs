/*
 * One grid row for point-add stats: how many stats it counts and the sum of their values.
 */
namespace jalraDex
{
	public class PluginPointAddData : PluginData
	{
		#region --- Properties ---

		public float Count { get; set; }

		public float Total { get; set; }

		#endregion

		#region --- Ctor ---

		public PluginPointAddData()
		{
		}

		#endregion
	}
}
