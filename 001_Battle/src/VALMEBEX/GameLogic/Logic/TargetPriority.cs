/*
 * Lists the measures targets can be ranked by, from stats to distance, random and targeting
 * counts; implicit values make order set the numbers.
 */
namespace VALMEBEX.GameLogic.Logic
{
	using System;

	public enum TargetPriority
	{
		None,
		PhysicalAttack,
		MagicAttack,
		Attack,
		HitPoint,
		HitPointRate,
		MaxHitPoint,
		Armor,
		MagicResist,
		Defence,
		EvadeChance,
		Level,
		Grade,
		KillCount,
		Distance,
		Condition,
		BattlePower,
		Random,
		TargetedByEnemyCount,
		TargetedByMeleeTypeEnemyCount,
		TargetedByMagicTypeEnemyCount,
	}
}
