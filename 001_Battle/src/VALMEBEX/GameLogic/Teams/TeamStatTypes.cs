/*
 * Names team-wide totals and counts, such as hit points, attack, alive and dead heroes, sums and
 * card casts.
 */
namespace VALMEBEX.GameLogic.Teams
{
	public enum TeamStatTypes
	{
		None,
		MaxHitPoint,
		CurrentHitPoint,
		Attack,
		MagicAttack,
		PhysicalAttack,
		AliveHeroes,
		DeadHeroes,
		KillCount,
		BestCondition,
		GradeSum,
		LevelSum,
		ConditionSum,
		CardCastCount
	}
}
