/*
 * Bundles what a match starts from: metadata, match type, battleground name, both teams and a
 * random seed, built either from explicit values or from a running battle.
 */
namespace VALMEBEX.GameLogic.Data
{
	[System.Serializable]
	public class MatchSetting
	{
		#region constructors

		/// <summary>
		/// Both teams stay null, and the seed comes from GenerateRandomSeed as in the main
		/// constructor.
		/// </summary>
		public MatchSetting() : this(new MatchMetadata(),  MatchTypes.None, "default", null, null)
		{
		}

		public MatchSetting(MatchMetadata metadata, MatchTypes matchType, string battleGroundName, TeamSetting leftTeam, TeamSetting rightTeam)
		{
			if (metadata == null)
				throw new System.ArgumentNullException("metadata");

			this.Metadata = metadata;

			this.MatchType = matchType;
			this.BattleGroundName = battleGroundName;
			// Metadata has to be assigned first, because the seed is computed from it.
			this.RandomSeed = this.Metadata.GenerateRandomSeed(matchType);

			this.LeftTeam = leftTeam;
			this.RightTeam = rightTeam;
		}

		public MatchSetting(Battle.BattleBase battle)
		{
			this.BattleGroundName = battle.BattleGround.Name;
			this.MatchType = battle.MatchType;

			// Calling Next advances the battle's own generator; Metadata is then the battle's
			// instance itself, not a copy.
			this.RandomSeed = battle.MersenneRandom.Next();
			this.Metadata = battle.Metadata;

			this.LeftTeam = new TeamSetting(battle.LeftTeam);
			this.RightTeam = new TeamSetting(battle.RightTeam);
		}
		#endregion constructors

		public MatchMetadata Metadata { get; set; }
		public MatchTypes MatchType { get; set; }
		public string BattleGroundName { get; set; }
		public TeamSetting LeftTeam { get; set; }
		public TeamSetting RightTeam { get; set; }

		public int RandomSeed { get; set; }
	}

	public static class MatchTypesExtensions
	{
		public static bool HasType(this MatchTypes source, MatchTypes target)
		{
			// Every bit of target must be set in source; a target of zero returns true for any
			// source.
			return (source & target) == target;
		}
	}
}
