/*
 * Circular skill aimed at a target hero. The constructor rejects a null target and sets Direction
 * to the unit vector from the start position towards the target's position.
 */
using UnityEngine;

namespace Battle
{
    public partial class TargetedSkill : CircleSkillBase
    {
        public TargetedSkill(Hero2 invoker, Hero2 target, ProjectileSkill2 skill, Vector2 position)
            : base(invoker, skill, position)
        {
            if (target == null)
            {
                throw new System.ArgumentNullException("target");
            }

            Target = target;
            Direction = (Target.Position - Position).normalized;
        }
    } // class
} // namespace
