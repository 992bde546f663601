using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

public static partial class MatchSettingUtility
{
	/// <summary>
	/// A story stage: the player's PvE team (with the chosen cards and tactic order) against the
	/// stage's first enemy set in the stage's first formation.
	/// </summary>
	public static MatchSetting CreatePveSetting(int stageId, IList<int> cards, HeroOrder order)
	{
		PVEStageTable stage = PVEStageCSVRepository.Instance.Find(stageId);
		TeamSetting enemy = null;
		if (stage != null && stage.teamId.Count > 0)
		{
			PVEEnemySetTable enemySet = GameData.PVEEnemySetRepository.Instance.Find(stage.teamId[0]);
			enemy = TeamSettingFactory.Create(0, string.Empty, stage.teamId[0], enemySet != null ? enemySet.Heroes : null, null, HeroOrder.None, 0,
				stage.formations.Count > 0 ? stage.formations[0] : FormationTypes.None, 0, 0, 0);
		}
		return new MatchSetting(new MatchMetadata(), MatchTypes.PvE, "default", CreateMyTeam(MatchTypes.PvE, cards, order, 0), enemy);
	}

	/// <summary>
	/// A raid: the player's PvE team in the raid's player formation against the raid's boss in its
	/// boss formation (with the boss card, if any); the match type is the raid's.
	/// </summary>
	public static MatchSetting CreateBossBattleSetting(int raidNo, IList<int> cards, HeroOrder order)
	{
		RaidBattleInfo raidInfo = GamePlayer.Instance.RaidComponent.GetRaidBattleByRaidNo(raidNo);
		RaidEnemyTable table = raidInfo != null ? RaidEnemyCSVRepository.Instance.Find(raidInfo.RaidId) : null;
		if (table == null)
			return null;

		TeamSetting mine = CreateMyTeam(MatchTypes.PvE, cards, order, 0);
		mine.Formation = table.PlayerFormation;
		List<int> bossCards = new List<int>();
		if (table.BossStrategyCard != 0)
			bossCards.Add(table.BossStrategyCard);
		TeamSetting boss = TeamSettingFactory.Create(0, string.Empty, raidInfo.RaidId, new List<HeroSetting> { table.EnemySetting }, bossCards, HeroOrder.None, 0, table.BossFormation, 0, 0, 0);
		return new MatchSetting(new MatchMetadata(), table.MatchType, "default", mine, boss);
	}

	/// <summary>
	/// An arena round: the player's arena team teamNo (1-based) against the opponent's team of the
	/// same number.
	/// </summary>
	public static MatchSetting CreateArenaSetting(int opponentAccountNo, int teamNo)
	{
		A.ArenaOpponentInfo opponent = GamePlayer.Instance.ArenaComponent.GetRecommendTeam(opponentAccountNo);
		Battle.Team myTeam = GamePlayer.Instance.ArenaComponent.GetArenaTeam(teamNo);
		TeamSetting mine = myTeam != null ? new TeamSetting(myTeam) : null;
		TeamSetting enemy = null;
		if (opponent != null && opponent.ArenaTeamList != null && teamNo >= 1 && teamNo <= opponent.ArenaTeamList.Count)
		{
			enemy = TeamSettingFactory.CreateArenaTeam(opponent.AccountNo, opponent.UserName, teamNo, opponent.ArenaTeamList[teamNo - 1]);
		}
		return new MatchSetting(new MatchMetadata(), MatchTypes.Arena, "default", mine, enemy);
	}

	/// <summary>
	/// A specter chase stage: the heroes picked for the stage (slot order) with the PvE cards
	/// against the stage's enemy group.
	/// </summary>
	public static MatchSetting CreateSpecterChaseSetting(int stageId, int enemyGroupId)
	{
		List<HeroSetting> heroes = new List<HeroSetting>();
		foreach (KeyValuePair<int, int> slot in GamePlayer.Instance.SpecterChaseComponent.GetStageTeamHeroIndex(stageId))
		{
			while (heroes.Count <= slot.Key)
				heroes.Add(null);
			heroes[slot.Key] = HeroSettingFactory.GetPlayerHeroSetting(slot.Value);
		}
		TeamSetting mine = TeamSettingFactory.Create(GamePlayer.Instance.AccountId, GamePlayer.Instance.PlayerName, 0, heroes, new List<int>(GamePlayer.Instance.CardDecks),
			HeroOrder.None, 0, FormationTypes.SpecterChase, 0, 0, 0);
		return new MatchSetting(new MatchMetadata(), MatchTypes.Chase, "default", mine, CreateSpecterChaseEnemyTeam(stageId, enemyGroupId));
	}

	/// <summary>
	/// The enemy group of a specter chase stage, each hero in the slot of its column.
	/// </summary>
	public static TeamSetting CreateSpecterChaseEnemyTeam(int stageId, int enemyGroupId)
	{
		TeamSetting team = TeamSettingFactory.Create(0, string.Empty, enemyGroupId, null, null, HeroOrder.None, 0, FormationTypes.SpecterChase, 0, 0, 0);
		foreach (HeroSetting hero in SpecterChaseEnemyGroupTableRepository.Instance.GetEnemySetHeroSetting(stageId, enemyGroupId))
		{
			team.DeployHeroSetting(hero.HeroIndex, hero);
		}
		return team;
	}
}
