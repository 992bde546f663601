using VALMEBEX.GameLogic.Data;

/// <summary>
/// Enemy team settings for the team-analysis screens, built the way the setup popups build them
/// (DummyBattleTeam).
/// </summary>
public static class GameUtility
{
	/// <summary>
	/// The enemy team of one wave of a PvE stage: the stage's enemy set and formation for that
	/// wave; null when the stage or the set is unknown.
	/// </summary>
	public static TeamSetting MakeDefaultTeamSetting(int stageId, int wave)
	{
		PVEStageTable stage = PVEStageCSVRepository.Instance.Find(stageId);
		if (stage == null || wave >= stage.teamId.Count)
			return null;

		PVEEnemySetTable enemySet = GameData.PVEEnemySetRepository.Instance.Find(stage.teamId[wave]);
		if (enemySet == null)
			return null;

		DummyBattleTeam team = new DummyBattleTeam("PVE");
		foreach (HeroSetting hero in enemySet.Heroes)
			team.AddDummyHero(hero);
		if (wave < stage.formations.Count)
			team.SetDummyTeamFormation(stage.formations[wave]);
		return team.dummyTeamSetting;
	}

	/// <summary>
	/// The raid's enemy alone in a team; null when the raid has no enemy row.
	/// </summary>
	public static TeamSetting MakeEnemyTeamSetting(RaidBattleInfo raid)
	{
		RaidEnemyTable table = RaidEnemyCSVRepository.Instance.Find(raid.RaidId);
		if (table == null)
			return null;

		DummyBattleTeam team = new DummyBattleTeam("Raid");
		team.AddDummyHero(table.EnemySetting);
		return team.dummyTeamSetting;
	}
}
