/*
 * Holds one team's statistics for a battle: each hero's HeroBattleStats keyed by EntityId,
 * strategy card logs, a per-frame hit point map and HP totals. AliveHeroCount is worked out from
 * the heroes each time it is read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using VALMEBEX.GameLogic.Logic;
using System.ComponentModel;

namespace Battle
{
	public class TeamBattleStats
	{
		// not serialized field, default to minimum value
		private long _currentTeamScore = long.MinValue;

		public TeamBattleStats()
			: this(0) {}

		public TeamBattleStats(int teamId)
		{
			this.TeamId = teamId;
            // The constructor sets 0, which differs from the declared default of -1.
            this.TeamScore = 0;
			this.Heroes = new EntityItemCollection(new EntityIdComparer());
			this.StrategyCardUsed = new List<KeyValuePair<int, int>>();
			this.StrategyCardNotUsed = new List<int>();
			this.StrategyCardTriggerLog = new List<KeyValuePair<int, string>>();
			this.HitPointByFrame = new Dictionary<int, long>();
			this.TeamMaxHP = 0;
			this.TeamStartingHP = 0;
		}

		#region fields - per battle

		public int TeamId {get; set;}

		public int TeamPower {get; set;}

		/// <summary>
		/// IgnoreAndPopulate leaves TeamScore out of JSON when it equals -1. When the field is
		/// missing on read, it sets -1, so such a record gets -1 rather than the constructor's 0.
		/// </summary>
		[DefaultValue(-1)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
		public int TeamScore {get; set;}

		public KeyedCollection<EntityId, HeroBattleStats> Heroes {get; private set;}

		public ICollection<KeyValuePair<int, int>> StrategyCardUsed {get; private set;}

		public ICollection<KeyValuePair<int, string>> StrategyCardTriggerLog {get; private set;}

		public ICollection<int> StrategyCardNotUsed {get; private set;}

		public long TeamMaxHP {get; set;}

		public long TeamStartingHP {get; set;}

		public IDictionary<int, long> HitPointByFrame {get; private set;}

		[JsonIgnore]
		public int AliveHeroCount
		{
			get
			{
				// Since the key type is EntityId, Heroes[i] uses the positional indexer. For
				// example, three heroes with one DeadLogicFrame set give 2.
				var ct = 0;
				for (int i = 0; i < this.Heroes.Count; i++)
				{
					if (this.Heroes[i].AliveIndicator == 1)
					{
						ct++;
					}
				}

				return ct;
			}
		}
		#endregion
	}
}
