/*
 * Numbers the stats an item can grant, in blocks: base stats from 1 to 27, crowd-control
 * reductions from 30 to 48, skill and projectile boosts from 70 to 74, and slow effects from 90 to
 * 92, ending at Max = 93.
 */
namespace VALMEBEX.GameLogic.Items
{
	public enum ItemStatType
	{
		/// <summary>
		/// Values up to CanIgnoreSmallDamage are implicit, so inserting a name here shifts every
		/// later one in this run; None is 0 and CanIgnoreSmallDamage is 27.
		/// </summary>
		None,
		MaxHitPointAbsolute,
		MaxHitPointProportion,
		PhysicalAttackAbsolute,
		PhysicalAttackProportion,
		MagicAttackAbsolute,
		MagicAttackProportion,
		ArmorAbsolute,
		ArmorProportion,
		MagicResistAbsolute,
		MagicResistProportion,
		AttackSpeedProportion,
		EvadeChanceAbsolute,
		CriticalChanceAbsolute,
		CriticalPowerAbsolute,
		PhysicalPenetrationAbsolute,
		MagicPenetrationAbsolute,
		HPRecoverOnHit,
		HPRecoverOnKill,
		CooltimeDown,
		UltSkillCooltimeDown,
		RangeDamageReduce,
		MeleeDamageReduce,
		MaxMoveSpeedProportion,
		AttackSpeedAbsolute,
		EvadeChanceProportion,
		StatusChanceProbabilityBias,
		CanIgnoreSmallDamage,
		/// <summary>
		/// The explicit 30 leaves 28 and 29 unused and pins this block, whatever changes happen in
		/// the implicit run above.
		/// </summary>
		SuppressedReduceProportion = 30,
		StasisReduceProportion = 31,
		KnockbackReduceProportion = 32,
		PullingReduceProportion = 33,
		AirbornReduceProportion = 34,
		StonedReduceProportion = 35,
		StunnedReduceProportion = 36,
		CharmedReduceProportion = 37,
		FearReduceProportion = 38,
		PolymorphReduceProportion = 39,
		FeebleMindReduceProportion = 40,
		TauntedReduceProportion = 41,
		MindControlledReduceProportion = 42,
		SilenceReduceProportion = 43,
		BlindReduceProportion = 44,
		EntangleReduceProportion = 45,
		DisableNormalAttackReduceProportion = 46,
		ExiledReduceProportion = 47,
		MetamorphReduceProportion = 48,

		ActiveSkillDamageBoostProportion = 70,
		UltimateSkillDamageBoostProportion = 71,
		GainLifeSkillBoostProportion = 72,
		NormalAttackProjectileRangeBoostAbsolute = 73,
		EveryProjectileRangeBoostAbsolute = 74,

		NormalAttackSlowEffect1Sec = 90,
		NormalAttackSlowEffect2Sec = 91,
		NormalAttackSlowEffect3Sec = 92,
		/// <summary>
		/// Members after Max are implicit and continue from it, so Hitratio is 94 and ExtraRatio3
		/// is 127; every value greater than Max is one of them.
		/// </summary>
		Max = 93,

		/// <summary>
		/// Client-only stats (item texts), after Max: the battle logic does not apply them.
		/// </summary>
		Hitratio,
		HealAdd,
		SpirDrain,
		SpirDraRedu,
		MseAttackRatio,
		CriticalRedu,
		BuffDurationRatio,
		CriticalDamageReduRatio,
		CriticalRatio,
		ReinforceMaxHp,
		ExtraStat,
		SkillCoolUnder4,
		AdditionalAstralSkillValue,
		HitCountIncrease,
		Slow,
		ExtraGage,
		RatioStrRedu,
		RatioIntRedu,
		Miss,
		TotalSlow,
		IntStun,
		AttackEnergy,
		StealSoul,
		DamageReflection,
		ChainLightning,
		EvasionDmgCanceled,
		ReinforceWorldMoveSpeed,
		ReinforceEncounterRate,
		ReinforceActiveAP,
		ReinforceActiveHonor,
		ReinforceHeavenTicket,
		ExtraRatio1,
		ExtraRatio2,
		ExtraRatio3,
	}
}
