/*
 * Firestore model of one recorded stat, stored as a subdocument under its activity in the
 * Activities collection. Properties marked Ignored and JsonIgnore are not stored. Populate fills
 * the Group, Player and Metric references from the stored ids, using the activity and its event's
 * season. The create, update and delete methods all find the document through Activity, so
 * Activity must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.CloudFirestore;
using Plugin.CloudFirestore.Attributes;
using Newtonsoft.Json;

using TorvoVik.Data.Model;
using TorvoVik.Utils;

namespace jalraDex
{
	public class Stat : DXModel
	{
		public const string CollectionKey = "Stats";

		/// <summary>
		/// Sentinel lowest float value that marks a reset.
		/// </summary>
		public const float ResetValue = -float.MaxValue;

		#region --- Properties ---

		public byte? State { get; set; }

		public bool IsReset { get; set; }

		public float? Value { get; set; }

		public float? Count { get; set; }

		public float? Total { get; set; }

		public float? Average { get; set; }

		public float? Min { get; set; }

		public float? Max { get; set; }

		/// <summary>
		/// The point-add plugin keeps the count and the total from before a change here.
		/// </summary>
		public float Value1 { get; set; }

		public float Value2 { get; set; }

		public string Action { get; set; }

		public string GroupId { get; set; }

		public string PlayerId { get; set; }

		public string MetricId { get; set; }

		public string ActivityId { get; set; }

		/// <summary>
		/// Kept only in memory, for the messages between point-add views and groups.
		/// </summary>
		[Ignored]
		[JsonIgnore]
		public bool IsUndo { get; set; }

		[Ignored]
		[JsonIgnore]
		public Group Group { get; set; }

		[Ignored]
		[JsonIgnore]
		public Player Player { get; set; }

		[Ignored]
		[JsonIgnore]
		public Metric Metric { get; set; }

		[Ignored]
		[JsonIgnore]
		public Activity Activity { get; set; }

		#endregion

		#region --- Ctors ---

		public Stat()
		{
			BaseCollectionKey = CollectionKey;
		}

		#endregion

		#region --- Methods ---

		public void Populate(Activity activity)
		{
			ActivityId = activity.UniqueId;
			Activity = activity;
			Populate();
		}

		void Populate()
		{
			Group = Activity.GetGroup(GroupId);

			Season season = Activity.Event.Season;

			Player = season.GetPlayer(PlayerId);
			Metric = season.GetMetric(MetricId);
		}

		#region --- Firebase ---

		public override async Task Create()
		{
			await GetSubDocument().SetAsync(this);
		}

		public override void Create(IWriteBatch batch)
		{
			batch.Set(GetSubDocument(), this);
		}

		public override async Task Update()
		{
			await GetSubDocument().UpdateAsync(this);
		}

		public override void Update(IWriteBatch batch)
		{
			batch.Update(GetSubDocument(), this);
		}

		public override async Task Update(string field)
		{
			await Update(new List<string>() { field });
		}

		/// <summary>
		/// Stamps Modified and adds its key to the list, which changes the caller's list, then
		/// passes the field names to SetAsync.
		/// </summary>
		public override async Task Update(List<string> fields)
		{
			Modified = DXUtils.Now();
			fields.Add(ModifiedKey);

			await GetSubDocument().SetAsync(this, fields.ToArray());
		}

		public override async Task Delete(bool parent = true)
		{
			// With parent set to true, the stat is also removed from its activity's in-memory list
			// before the delete.
			if (parent)
			{
				Activity.Stats.Remove(this);
			}

			await base.Delete(GetSubDocument());
		}

		public void Delete(IWriteBatch batch, bool parent = true)
		{
			if (parent)
			{
				Activity.Stats.Remove(this);
			}

			batch.Delete(GetSubDocument());
		}

		IDocumentReference GetSubDocument()
		{
			return GetSubDocument("Activities", Activity.UniqueId);
		}

		#endregion

		#endregion
	}
}
