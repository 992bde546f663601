/*
 * Names the counting functions a factor can be computed from, such as alive or dead allies and
 * enemies.
 */
namespace VALMEBEX.GameLogic.Data
{
	public enum FactorCalculatorFunc
	{
		None,
		FemaleCountClamped,
		MaleCountClamped,
		AllBestConditionCount,
		AllyAliveCount,
		AllyDeadCount,
		EnemyAliveCount,
		EnemyDeadCount,
	}
}
