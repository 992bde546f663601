/*
 * Names damage sources: range, melee, area or strategy card, after None.
 */
namespace VALMEBEX.GameLogic.Skills
{
	using System;

	public enum DamageSourceTypes
	{
		None,
		Range,
		Melee,
		Area,
		StrategyCard
	}
}
