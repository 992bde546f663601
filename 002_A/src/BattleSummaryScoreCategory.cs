/// <summary>
/// Score categories of a battle summary (BattleSummaryScoreCSV.Index).
/// </summary>
public enum BattleSummaryScoreCategory
{
	None,
	KillCountScore,
	KillCountScoreStartConstant,
	Survival,
	MaxAttackGivenInTeam,
	MaxDamageReducedInTeam,
	MaxHealGivenInTeam,
	MaxSpecialSkillUsedInTeam,
	FirstKillInBothTeam,
	MinAttackGivenInBothTeam,
	MinDamageReducedInBothTeam,
	ShamedDeadTimeLimitInSecond,
	KilledBeforeShamedDeadTimeLimit,
}
