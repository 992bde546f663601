/*
 * Static helpers for skill data. One clamps a lookup into per-level value lists; the other works
 * out a SkillTypes flag set from a skill's data class and the effects in its effect table.
 * GetByLevel and ToDepthValue both pass their arguments unchanged to GetValueOrDefaultByClamp.
 * _fieldItemType is a fixed list of type values, with the additional-effect types grouped after
 * the others.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

namespace Battle
{
    public static class SkillTypeCatalog
    {
        private static List<SkillTypes> _fieldItemType = new()
        {
            SkillTypes.Damage,
            SkillTypes.Heal,
            SkillTypes.LifeSteal,
            SkillTypes.Revive,
            SkillTypes.CrowdControl,
            SkillTypes.Slow,
            SkillTypes.Teleport,
            SkillTypes.Projectile,
            SkillTypes.Area,
            SkillTypes.EntireArea,
            SkillTypes.Charge,

            // --부가효과--
            SkillTypes.Buff,
            SkillTypes.Debuff,
            SkillTypes.SummonObject,
            SkillTypes.SummonCreature,
            SkillTypes.PassiveExecution,
            SkillTypes.DamageRefletion,
        };

        /// <summary>
        /// The value for a 1-based level from a per-level list; a level past either end of the list
        /// takes the nearest entry, and an empty or missing list gives default(T).
        /// </summary>
        public static T GetValueOrDefaultByClamp<T>(IList<T> byLevel, int level)
        {
            if (byLevel == null || byLevel.Count == 0)
                return default(T);

            // Levels are 1-based. With three entries, level 1 reads index 0, level 0 or below
            // clamps to index 0, and level 5 clamps to index 2.
            int index = level - 1;
            if (index < 0)
                index = 0;
            if (index >= byLevel.Count)
                index = byLevel.Count - 1;

            return byLevel[index];
        }

        public static T GetByLevel<T>(IList<T> byLevel, int level)
        {
            return GetValueOrDefaultByClamp(byLevel, level);
        }

        public static T ToDepthValue<T>(IList<T> byLevel, int level)
        {
            return GetValueOrDefaultByClamp(byLevel, level);
        }

        /// <summary>
        /// The skill's type flags, worked out from its shape (the data class) and the effects of
        /// all its events.
        /// </summary>
        public static SkillTypes GetSkillType(SkillData data)
        {
            // Flags accumulate with |=, so one skill can carry several shape flags and several
            // effect flags at once.
            SkillTypes type = SkillTypes.None;

            var projectile = data as ProjectileSkillData;
            if (projectile != null)
                type |= projectile.Piercing ? SkillTypes.Projectile | SkillTypes.PiercingProjectile : SkillTypes.Projectile;
            // When data is EntireAreaSkillData, the else keeps Area from being added, even if that
            // type also counts as AreaSkillData.
            if (data is EntireAreaSkillData)
                type |= SkillTypes.EntireArea;
            else if (data is AreaSkillData)
                type |= SkillTypes.Area;
            if (data is ChargeSkillData || data is DamagingChargeSkillData)
                type |= SkillTypes.Charge;
            if (data is TeleportSkillData)
                type |= SkillTypes.Teleport;
            if (data is TrapSkillData)
                type |= SkillTypes.SummonObject;
            // A null data fails every type check above and then throws NullReferenceException
            // here.
            if (data.PassiveExecution)
                type |= SkillTypes.PassiveExecution;

            foreach (var ability in data.EffectTable.Values)
            {
                foreach (var effect in ability.EffectData)
                {
                    // Each effect adds at most one flag, because the chain stops at the first type
                    // that matches; effects of unlisted types add nothing. A stat change counts as
                    // Debuff when the ability targets enemies and as Buff for any other target
                    // side.
                    if (effect is DamageEffectData)
                        type |= SkillTypes.Damage;
                    else if (effect is GainLifeEffectData)
                        type |= SkillTypes.Heal;
                    else if (effect is LifeStealEffectData)
                        type |= SkillTypes.LifeSteal;
                    else if (effect is ReviveEffectData)
                        type |= SkillTypes.Revive;
                    else if (effect is KnockBackEffectData || effect is PullingEffectData || effect is StatusAddEffectData)
                        type |= SkillTypes.CrowdControl;
                    else if (effect is SummonEffectData)
                        type |= SkillTypes.SummonCreature;
                    else if (effect is ThornsEffectData)
                        type |= SkillTypes.DamageRefletion;
                    else if (effect is StatChangeEffectData)
                        type |= ability.TargetSide == TargetSide.Enemy ? SkillTypes.Debuff : SkillTypes.Buff;
                }
            }

            return type;
        }
    } // class
} // namespace
