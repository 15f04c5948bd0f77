/*
 * Stored record of a user's purchase of team-season credits: its product id, receipt, the credits
 * it grants, and how many have been used. Equality and hashing go by the model's UniqueId.
 * GetCount maps each team-season product id to its credit count.
 */
using Plugin.CloudFirestore.Attributes;

using TorvoVik.Data.Model;
using TorvoVik.Utils;

namespace jalraDex
{
	public class Purchase : DXModel
	{
		public const string FreeTrialId = "jalradex_freetrial";
	    
		public const string TeamSeasons1Id = "jalradex_teamseason_01";
		public const string TeamSeasons5Id = "jalradex_teamseason_05";
		public const string TeamSeasons10Id = "jalradex_teamseason_10";
		public const string TeamSeasons20Id = "jalradex_teamseason_20";
		
		public string ProductId { get; set; }
		public string Receipt { get; set; }
		public int Count { get; set; }
		public int Used { get; set; }
		
		/// <summary>
		/// Computed from Count and Used and excluded from the Firestore mapping by the Ignored
		/// attribute. For example, Count 5 and Used 2 give 3.
		/// </summary>
		[Ignored]
		public int Remaining => Count - Used;
		
		/**********************************************************************/
		#region Public methods
	    /**********************************************************************/

		public override bool Equals(object obj)
		{
			// Equal only to another Purchase with the same UniqueId. This assumes UniqueId is
			// non-null on the instance being compared.
			return obj is Purchase purchaseOb && purchaseOb.UniqueId.Equals(UniqueId);
		}

		public override int GetHashCode()
		{
			return UniqueId.GetHashCode();
		}

		public static int GetCount(string productId)
		{
			switch (productId)
			{
				case TeamSeasons1Id: return 1;
				case TeamSeasons5Id: return 5;
				case TeamSeasons10Id: return 10;
				case TeamSeasons20Id: return 20;
				// The free trial id and any unrecognised id grant no credits.
				default: return 0;
			}
		}
		#endregion
	}
}
