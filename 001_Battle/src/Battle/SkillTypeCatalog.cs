using System.Collections.Generic;
using VALMEBEX.GameLogic.Data;

namespace Battle
{
    public static class SkillTypeCatalog
    {
        /// <summary>
        /// The first group lists the primary effect categories, and the entries after the marker
        /// below are add-on effects.
        /// </summary>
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
    } // class
} // namespace
