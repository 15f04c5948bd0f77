/*
 * Holds the input for one analysis screen: the scope key, the season, and the metrics, players and
 * stats to show. The Metric property is a cursor that AnalyzeGrids sets to each metric in turn
 * before building that metric's GridCard.
 */
using System.Collections.Generic;

namespace jalraDex
{
	public class AnalyzeData
	{
		public const string OrganizationScope = "organization";

		public const string TeamScope = "team";

		public const string SeasonScope = "season";

		public const string EventScope = "event";

		public const string ActivityScope = "activity";

		public const string PlayerScope = "player";

		public const string DrillScope = "drill";

		public const string MetricScope = "metric";

		public const string GroupScope = "group";

		public const string CoachScope = "coach";

		public const string StatisticianScope = "statistician";

		public const string VenueScope = "venue";

		public string Title { get; set; }

		public Metric Metric { get; set; }

		public HashSet<Metric> Metrics { get; set; }

		public HashSet<Player> Players { get; set; }

		public List<Stat> Stats { get; set; }

		public string Scope { get; set; }

		public object ScopeObject { get; set; }

		public Season Season { get; set; }

		/// <summary>
		/// Collections start empty, so callers can add to them and readers can take counts without
		/// null checks.
		/// </summary>
		public AnalyzeData()
		{
			Metrics = new HashSet<Metric>();
			Players = new HashSet<Player>();
			Stats = new List<Stat>();
		}
	}
}
