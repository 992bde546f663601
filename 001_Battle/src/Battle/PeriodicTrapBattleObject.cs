/*
 * Trap battleground object built from a DotTrapSkill state. It copies the set delay, trigger
 * radius and check period from that state, and keeps a per-hero int record of the last hit time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public partial class PeriodicTrapBattleObject : BattleGroundObject
    {
        private int _setDelay;
        private float _triggerRadius;
        private int _checkPeriod;
        private readonly Dictionary<Hero2, int> _lastHitTime;

        public PeriodicTrapBattleObject(Hero2 invoker, SkillState skill, Vector2 position)
            : base(invoker, skill, position)
        {
            var data = skill as DotTrapSkill;

            if (data == null)
            {
                throw new System.ArgumentException("Skill");
            }

            // The lifetime covers the set delay plus the active time. For example, SetDelay 30 and
            // TrapDuration 300 give a Duration of 330, replacing the base's int.MaxValue.
            Duration = data.TrapDuration + data.SetDelay;
            _setDelay = data.SetDelay;
            _triggerRadius = data.TriggerRadius;
            _checkPeriod = data.CheckPeriod;

            _lastHitTime = new Dictionary<Hero2, int>();
        }

        public override int SkillId => ctx.SkillId;
    } // class
} // namespace
