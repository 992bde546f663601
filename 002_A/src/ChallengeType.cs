/// <summary>
/// Which hero rule a challenge area sets (ChallengeType of PVEAreaCSV).
/// </summary>
public enum ChallengeType
{
	HeroType,
	Gender,
	Grade,
	HeroId,
}
