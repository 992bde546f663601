namespace VALMEBEX.GameLogic.Data
{
    /// <summary>
    /// Valid Data Limit. 범위 제한.
    /// </summary>
    public class ValidDataLimit
    {
        /// <summary>
        /// Constructs <see cref="ValidDataLimit"/>
        /// </summary>
        public ValidDataLimit()
        {
        }


        /// <summary>
        /// 영웅 기본 능력치 그룹 최대 체력 최소 범위
        /// </summary>
        public float HeroBaseStatMaxHitPointMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 최대 체력 최대 범위
        /// </summary>
        public float HeroBaseStatMaxHitPointMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 물리 방어력 최소 범위
        /// </summary>
        public float HeroBaseStatArmorMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 물리 방어력 최대 범위
        /// </summary>
        public float HeroBaseStatArmorMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 마법 방어력 최소 범위
        /// </summary>
        public float HeroBaseStatMagicResistMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 마법 방어력 최대 범위
        /// </summary>
        public float HeroBaseStatMagicResistMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 치명타 확률 최소 범위
        /// </summary>
        public float HeroBaseStatCriticalChanceMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 치명타 확률 최대 범위
        /// </summary>
        public float HeroBaseStatCriticalChanceMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 치명타 데미지 최소 범위
        /// </summary>
        public float HeroBaseStatCriticalPowerMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 치명타 데미지 최대 범위
        /// </summary>
        public float HeroBaseStatCriticalPowerMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 회피 확률 최소 범위
        /// </summary>
        public float HeroBaseStatEvadeChanceMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 회피 확률 최대 범위
        /// </summary>
        public float HeroBaseStatEvadeChanceMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 물리 공격력 최소 범위
        /// </summary>
        public float HeroBaseStatPhysicalAttackMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 물리 공격력 최대 범위
        /// </summary>
        public float HeroBaseStatPhysicalAttackMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 마법 공격력 최소 범위
        /// </summary>
        public float HeroBaseStatMagicAttackMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 마법 공격력 최대 범위
        /// </summary>
        public float HeroBaseStatMagicAttackMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 몸체 크기 최소 범위
        /// </summary>
        public float HeroBaseStatBodyRadiusMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 몸체 크기 최대 범위
        /// </summary>
        public float HeroBaseStatBodyRadiusMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 이동 속도 최소 범위
        /// </summary>
        public float HeroBaseStatMaxSpeedMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 이동 속도 최대 범위
        /// </summary>
        public float HeroBaseStatMaxSpeedMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 회전 속도 최소 범위
        /// </summary>
        public float HeroBaseStatMaxRotationMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 회전 속도 최대 범위
        /// </summary>
        public float HeroBaseStatMaxRotationMax { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 공격 속도 최소 범위
        /// </summary>
        public float HeroBaseStatAttackSpeedMin { get; set; }

        /// <summary>
        /// 영웅 기본 능력치 그룹 공격 속도 최대 범위
        /// </summary>
        public float HeroBaseStatAttackSpeedMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 최대 체력 최소 범위
        /// </summary>
        public float HeroLevelStatMaxHitPointMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 최대 체력 최대 범위
        /// </summary>
        public float HeroLevelStatMaxHitPointMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 물리 방어력 최소 범위
        /// </summary>
        public float HeroLevelStatArmorMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 물리 방어력 최대 범위
        /// </summary>
        public float HeroLevelStatArmorMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 마법 방어력 최소 범위
        /// </summary>
        public float HeroLevelStatMagicResistMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 마법 방어력 최대 범위
        /// </summary>
        public float HeroLevelStatMagicResistMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 치명타 확률 최소 범위
        /// </summary>
        public float HeroLevelStatCriticalChanceMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 치명타 확률 최대 범위
        /// </summary>
        public float HeroLevelStatCriticalChanceMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 치명타 데미지 최소 범위
        /// </summary>
        public float HeroLevelStatCriticalPowerMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 치명타 데미지 최대 범위
        /// </summary>
        public float HeroLevelStatCriticalPowerMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 회피 확률 최소 범위
        /// </summary>
        public float HeroLevelStatEvadeChanceMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 회피 확률 최대 범위
        /// </summary>
        public float HeroLevelStatEvadeChanceMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 물리 공격력 최소 범위
        /// </summary>
        public float HeroLevelStatPhysicalAttackMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 물리 공격력 최대 범위
        /// </summary>
        public float HeroLevelStatPhysicalAttackMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 마법 공격력 최소 범위
        /// </summary>
        public float HeroLevelStatMagicAttackMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 마법 공격력 최대 범위
        /// </summary>
        public float HeroLevelStatMagicAttackMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 몸체 크기 최소 범위
        /// </summary>
        public float HeroLevelStatBodyRadiusMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 몸체 크기 최대 범위
        /// </summary>
        public float HeroLevelStatBodyRadiusMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 이동 속도 최소 범위
        /// </summary>
        public float HeroLevelStatMaxSpeedMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 이동 속도 최대 범위
        /// </summary>
        public float HeroLevelStatMaxSpeedMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 회전 속도 최소 범위
        /// </summary>
        public float HeroLevelStatMaxRotationMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 회전 속도 최대 범위
        /// </summary>
        public float HeroLevelStatMaxRotationMax { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 공격 속도 최소 범위
        /// </summary>
        public float HeroLevelStatAttackSpeedMin { get; set; }

        /// <summary>
        /// 영웅 레벨당 능력치 보너스 그룹 공격 속도 최대 범위
        /// </summary>
        public float HeroLevelStatAttackSpeedMax { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 최대 체력 최소 범위
        /// </summary>
        public float RaidBossBaseStatMaxHitPointMin { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 최대 체력 최대 범위
        /// </summary>
        public float RaidBossBaseStatMaxHitPointMax { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 물리 방어력 최소 범위
        /// </summary>
        public float RaidBossBaseStatArmorMin { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 물리 방어력 최대 범위
        /// </summary>
        public float RaidBossBaseStatArmorMax { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 마법 방어력 최소 범위
        /// </summary>
        public float RaidBossBaseStatMagicResistMin { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 마법 방어력 최대 범위
        /// </summary>
        public float RaidBossBaseStatMagicResistMax { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 물리 공격력 최소 범위
        /// </summary>
        public float RaidBossBaseStatPhysicalAttackMin { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 물리 공격력 최대 범위
        /// </summary>
        public float RaidBossBaseStatPhysicalAttackMax { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 마법 공격력 최소 범위
        /// </summary>
        public float RaidBossBaseStatMagicAttackMin { get; set; }

        /// <summary>
        /// 레이드보스 기본 능력치 그룹 마법 공격력 최대 범위
        /// </summary>
        public float RaidBossBaseStatMagicAttackMax { get; set; }

        /// <summary>
        /// 데미지 값 그룹 데미지 값 최소 범위
        /// </summary>
        public long DamageAmountMin { get; set; }

        /// <summary>
        /// 데미지 값 그룹 데미지 값 최대 범위
        /// </summary>
        public long DamageAmountMax { get; set; }

        /// <summary>
        /// 데미지 값 그룹 궁합 비율 최소 범위
        /// </summary>
        public float DamageBonusProportionMin { get; set; }

        /// <summary>
        /// 데미지 값 그룹 궁합 비율 최대 범위
        /// </summary>
        public float DamageBonusProportionMax { get; set; }

        /// <summary>
        /// 데미지 값 그룹 비율 데미지 값 최소 범위
        /// </summary>
        public float DamageProportionalDamageMin { get; set; }

        /// <summary>
        /// 데미지 값 그룹 비율 데미지 값 최대 범위
        /// </summary>
        public float DamageProportionalDamageMax { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 생명력 회복 값 최소 범위
        /// </summary>
        public float LifeGainAmountMin { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 생명력 회복 값 최대 범위
        /// </summary>
        public float LifeGainAmountMax { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 궁합 비율 최소 범위
        /// </summary>
        public float LifeGainBonusProportionMin { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 궁합 비율 최대 범위
        /// </summary>
        public float LifeGainBonusProportionMax { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 비율 생명력 회복 값 최소 범위
        /// </summary>
        public float LifeGainProportionalLifeGainMin { get; set; }

        /// <summary>
        /// 생명력 회복 그룹 비율 생명력 회복 값 최대 범위
        /// </summary>
        public float LifeGainProportionalLifeGainMax { get; set; }

        /// <summary>
        /// 장비 판매 수치 최소 범위
        /// </summary>
        public float ItemSellValueMin { get; set; }

        /// <summary>
        /// 장비 판매 수치 최대 범위
        /// </summary>
        public float ItemSellValueMax { get; set; }

        /// <summary>
        /// 장비 판매 시 마력석 최소 범위
        /// </summary>
        public float ItemSellMagicStoneMin { get; set; }

        /// <summary>
        /// 장비 판매 시 마력석 최대 범위
        /// </summary>
        public float ItemSellMagicStoneMax { get; set; }

        /// <summary>
        /// 강화 능력치 XP 최소 범위
        /// </summary>
        public float EnchantFeedXPMin { get; set; }

        /// <summary>
        /// 강화 능력치 XP 최대 범위
        /// </summary>
        public float EnchantFeedXPMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 방어력 고정 최소 범위
        /// </summary>
        public float ArmorAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 방어력 고정 최대 범위
        /// </summary>
        public float ArmorAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 방어력 비례 최소 범위
        /// </summary>
        public float ArmorProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 방어력 비례 최대 범위
        /// </summary>
        public float ArmorProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 공격속도 고정 최소 범위
        /// </summary>
        public float AttackSpeedAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 공격속도 고정 최대 범위
        /// </summary>
        public float AttackSpeedAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 공격속도 비례 최소 범위
        /// </summary>
        public float AttackSpeedProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 공격속도 비례 최대 범위
        /// </summary>
        public float AttackSpeedProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 쿨타임 감소 최소 범위
        /// </summary>
        public float CooltimeDownMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 쿨타임 감소 최대 범위
        /// </summary>
        public float CooltimeDownMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 치명타확률 고정 최소 범위
        /// </summary>
        public float CriticalChanceAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 치명타확률 고정 최대 범위
        /// </summary>
        public float CriticalChanceAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 치명타 데미지 고정 최소 범위
        /// </summary>
        public float CriticalPowerAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 치명타 데미지 고정 최대 범위
        /// </summary>
        public float CriticalPowerAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 회피 확률 고정 최소 범위
        /// </summary>
        public float EvadeChanceAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 회피 확률 고정 최대 범위
        /// </summary>
        public float EvadeChanceAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 회피 확률 비례 최소 범위
        /// </summary>
        public float EvadeChanceProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 회피 확률 비례 최대 범위
        /// </summary>
        public float EvadeChanceProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 타격 시 체력 회복 최소 범위
        /// </summary>
        public float HPRecoverOnHitMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 타격 시 체력 회복 최대 범위
        /// </summary>
        public float HPRecoverOnHitMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 처치 시 체력 회복 최소 범위
        /// </summary>
        public float HPRecoverOnKillMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 처치 시 체력 회복 최대 범위
        /// </summary>
        public float HPRecoverOnKillMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 공격력 고정 최소 범위
        /// </summary>
        public float MagicAttackAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 공격력 고정 최대 범위
        /// </summary>
        public float MagicAttackAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 공격력 비례 최소 범위
        /// </summary>
        public float MagicAttackProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 공격력 비례 최대 범위
        /// </summary>
        public float MagicAttackProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 관통 고정 최소 범위
        /// </summary>
        public float MagicPenetrationAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 관통 고정 최대 범위
        /// </summary>
        public float MagicPenetrationAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 방어력 고정 최소 범위
        /// </summary>
        public float MagicResistAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 방어력 고정 최대 범위
        /// </summary>
        public float MagicResistAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 방어력 비례 최소 범위
        /// </summary>
        public float MagicResistProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 마법 방어력 비례 최대 범위
        /// </summary>
        public float MagicResistProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 체력 고정 최소 범위
        /// </summary>
        public float MaxHitPointAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 체력 고정 최대 범위
        /// </summary>
        public float MaxHitPointAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 체력 비례 최소 범위
        /// </summary>
        public float MaxHitPointProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 체력 비례 최대 범위
        /// </summary>
        public float MaxHitPointProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 이동속도 비례 최소 범위
        /// </summary>
        public float MaxMoveSpeedProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 최대 이동속도 비례 최대 범위
        /// </summary>
        public float MaxMoveSpeedProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 근접 공격 받은 피해 감소 최소 범위
        /// </summary>
        public float MeleeDamageReduceMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 근접 공격 받은 피해 감소 최대 범위
        /// </summary>
        public float MeleeDamageReduceMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 공격력 고정 최소 범위
        /// </summary>
        public float PhysicalAttackAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 공격력 고정 최대 범위
        /// </summary>
        public float PhysicalAttackAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 공격력 비례 최소 범위
        /// </summary>
        public float PhysicalAttackProportionMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 공격력 비례 최대 범위
        /// </summary>
        public float PhysicalAttackProportionMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 관통 고정 최소 범위
        /// </summary>
        public float PhysicalPenetrationAbsoluteMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 물리 관통 고정 최대 범위
        /// </summary>
        public float PhysicalPenetrationAbsoluteMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 원거리 공격 받은 피해 감소 최소 범위
        /// </summary>
        public float RangeDamageReduceMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 원거리 공격 받은 피해 감소 최대 범위
        /// </summary>
        public float RangeDamageReduceMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 상태이상 효과 발생 확률 증가 최소 범위
        /// </summary>
        public float StatusChanceProbabilityBiasMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 상태이상 효과 발생 확률 증가 최대 범위
        /// </summary>
        public float StatusChanceProbabilityBiasMax { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 궁극기 스킬 쿨타임 감소 최소 범위
        /// </summary>
        public float UltSkillCooltimeDownMin { get; set; }

        /// <summary>
        /// 장비 능력치 그룹 궁극기 스킬 쿨타임 감소 최대 범위
        /// </summary>
        public float UltSkillCooltimeDownMax { get; set; }
    }
}
