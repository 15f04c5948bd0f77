/*
 * Caches an activity's stats through DXData. Write uses the activity id as the key, and Read and
 * Delete must be given that same key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using TorvoVik.Data;

namespace jalraDex
{
	public class StatCache
	{
		#region --- Properties ---

		public IList<Stat> Stats { get; set; }

		public string ActivityId { get; set; }

		/// <summary>
		/// -1 marks a cache with no list, so IsEmpty is true for both a null list and an empty one.
		/// </summary>
		[JsonIgnore]
		public int Count { get { return Stats != null ? Stats.Count : -1; } }

		[JsonIgnore]
		public bool IsEmpty { get { return Count <= 0; } }

		#endregion

		#region --- Methods ---

		public static StatCache Read(string key)
		{
			return DXData.ReadCache<StatCache>(key);
		}

		public void Write()
		{
			DXData.WriteCache(ActivityId, this);
		}

		public static void Delete(string key)
		{
			DXData.DeleteCache(key);
		}

		#endregion
	}
}
