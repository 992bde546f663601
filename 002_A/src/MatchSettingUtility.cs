using System.Collections.Generic;
using Assets.GameClient.Script.Data;
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Data;

/// <summary>
/// Builds the match settings that the client starts battles with: the team compare panel's league and
/// tournament matches (my battle team for the mode, with the cards, order and initial target chosen on the
/// panel), the friendly battle and the skill preset scene's match.
/// </summary>
public static class MatchSettingUtility
{
	/// <summary>
	/// Null when the opponent is not among the league's teams.
	/// </summary>
	public static MatchSetting CreateLeagueSetting(int opponentId, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		LeagueTeamInfo opponent = GamePlayer.Instance.LeagueComponent.GetTeamInfo(opponentId);
		if (opponent == null)
			return null;

		MatchMetadata metadata = new MatchMetadata();
		metadata.SeasonId = GamePlayer.Instance.LeagueComponent.idSeason;
		metadata.LeagueId = GamePlayer.Instance.LeagueComponent.idLeague;
		return new MatchSetting(metadata, MatchTypes.League, "default", CreateMyTeam(MatchTypes.League, cards, order, initialTargetHeroId), opponent.EnemyTeamSetting);
	}

	/// <summary>
	/// The opponent is the one the tournament holds for my current match (opponentId is that player).
	/// </summary>
	public static MatchSetting CreateTournamentSetting(int opponentId, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		TeamSetting opponent = GamePlayer.Instance.TournamentComponent.GetOpponentTeamSetting();
		if (opponent == null)
			return null;

		return new MatchSetting(new MatchMetadata(), MatchTypes.Tournament, "default", CreateMyTeam(MatchTypes.Tournament, cards, order, initialTargetHeroId), opponent);
	}

	private static TeamSetting CreateMyTeam(MatchTypes matchType, IList<int> cards, HeroOrder order, int initialTargetHeroId)
	{
		TeamSetting setting = new TeamSetting(GamePlayer.Instance.TeamComponent.GetMyBattleTeam(matchType));
		setting.StrategyCards.Clear();
		foreach (int card in cards)
		{
			setting.StrategyCards.Add(card);
		}
		setting.InitialOrder = order;
		setting.InitialTarget = initialTargetHeroId;
		return setting;
	}

	/// <summary>
	/// A friendly battle runs as a league match (SceneBattleFriend): the player's league team on the
	/// left against the friend's team.
	/// </summary>
	public static MatchSetting CreateFriendBattleSetting(TeamSetting friendTeamSetting)
	{
		TeamSetting myTeamSetting = new TeamSetting(GamePlayer.Instance.TeamComponent.GetMyBattleTeam(MatchTypes.League));
		return new MatchSetting(new MatchMetadata(), MatchTypes.League, "default", myTeamSetting, friendTeamSetting);
	}

	/// <summary>
	/// The skill preset scene's match: the caster (in the given skin, 0 for its default) and the
	/// allies of the preset on the left, its enemies on the right, each hero at its placement slot,
	/// on the preset's battle ground. The metadata of the current setting is kept.
	/// </summary>
	public static MatchSetting CreateSkillMatchSetting(this MatchSetting current, SkillPreset preset, int casterSkinId = 0)
	{
		TeamSetting left = new TeamSetting();
		left.Formation = preset.CasterFormation;
		HeroSetting caster = new HeroSetting(preset.CasterHeroId);
		if (casterSkinId != 0)
		{
			caster.Skin = new SkinSetting(0, casterSkinId, 0, 0, 0);
		}
		left.DeployHeroSetting(preset.CasterPlacement, caster);
		DeployHero(left, preset.Ally01HeroId, preset.Ally01Placement);
		DeployHero(left, preset.Ally02HeroId, preset.Ally02Placement);
		DeployHero(left, preset.Ally03HeroId, preset.Ally03Placement);
		DeployHero(left, preset.Ally04HeroId, preset.Ally04Placement);

		TeamSetting right = new TeamSetting();
		right.Formation = preset.EnemyFormation;
		DeployHero(right, preset.Enemy01HeroId, preset.Enemy01Placement);
		DeployHero(right, preset.Enemy02HeroId, preset.Enemy02Placement);
		DeployHero(right, preset.Enemy03HeroId, preset.Enemy03Placement);
		DeployHero(right, preset.Enemy04HeroId, preset.Enemy04Placement);
		DeployHero(right, preset.Enemy05HeroId, preset.Enemy05Placement);

		MatchMetadata metadata = (current != null) ? current.Metadata : new MatchMetadata();
		return new MatchSetting(metadata, MatchTypes.SkillPreset, preset.BattleGroundName, left, right);
	}

	/// <summary>
	/// Hero id 0 is an empty entry of the preset.
	/// </summary>
	private static void DeployHero(TeamSetting team, int heroId, int placement)
	{
		if (heroId != 0)
		{
			team.DeployHeroSetting(placement, new HeroSetting(heroId));
		}
	}

	/// <summary>
	/// A story stage: the player's PvE team (with the chosen cards and tactic order) against the
	/// stage's first enemy set in the stage's first formation (the enemy team's id is the stage's, as the analysis reads it).
	/// </summary>
	public static MatchSetting CreatePveSetting(int stageId, IList<int> cards, HeroOrder order)
	{
		PVEStageTable stage = PVEStageCSVRepository.Instance.Find(stageId);
		TeamSetting enemy = null;
		if (stage != null && stage.teamId.Count > 0)
		{
			PVEEnemySetTable enemySet = GameData.PVEEnemySetRepository.Instance.Find(stage.teamId[0]);
			enemy = TeamSettingFactory.Create(0, string.Empty, stageId, enemySet != null ? enemySet.Heroes : null, null, HeroOrder.None, 0,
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
	/// (none before any are picked) against the stage's enemy group.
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
		TeamSetting mine = TeamSettingFactory.Create(GamePlayer.Instance.AccountId, GamePlayer.Instance.PlayerName, 0, heroes, new List<int>(GamePlayer.Instance.CardDecks ?? new int[0]),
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
