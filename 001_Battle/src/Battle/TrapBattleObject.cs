/*
 * Trap battleground object built from a TrapSkill state. It stores the set delay, the trigger
 * radius and whether the trap is destroyed when triggered. SkillId comes from the skill state.
 */
using UnityEngine;

namespace Battle
{
    public partial class TrapBattleObject : BattleGroundObject
    {
        private int _setDelay;
        private bool _destroyOnTrigger;
        private float _triggerRadius;

        public TrapBattleObject(Hero2 invoker, SkillState skill, Vector2 position)
            : base(invoker, skill, position)
        {
            var data = skill as TrapSkill;

            if (data == null)
            {
                throw new System.ArgumentException("Skill");
            }

            // Same lifetime rule as the periodic trap: Duration is TrapDuration plus SetDelay.
            Duration = data.TrapDuration + data.SetDelay;
            _setDelay = data.SetDelay;
            _destroyOnTrigger = data.DestroyOnTrigger;
            _triggerRadius = data.TriggerRadius;
        }

        public override int SkillId => ctx.SkillId;
    } // class
} // namespace
