using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

namespace Battle
{
    public abstract class CircleSkillBase : SkillBase
    {
        private Circle _boundingShape;
        private Vector2 _dir;

        /// <summary>
        /// 생성자
        /// </summary>
        protected CircleSkillBase(Hero2 invoker, ProjectileSkill2 skill, Vector2 position)
            : base(invoker, skill)
        {
            // The base constructor already received skill, so a null skill may fail there before
            // this check runs.
            if (skill == null)
            {
                throw new System.ArgumentNullException("skill");
            }

            _boundingShape = new Circle(position, skill.Width);
        }
        
        public override Vector2 Position
        {
            get => _boundingShape.Center;

            // The value is rounded on set, so a value written here may read back slightly
            // different.
            set => _boundingShape.Center = MathHelper.Round(value);
        }

        /// <summary>
        /// MaxSpeed is the skill's Speed at its level; Acceleration is 0, as the projectile moves
        /// at that speed from its first tick.
        /// </summary>
        public override float MaxSpeed => skillData.Speed;

        public override float Acceleration => 0f;

        public override Vector2 Direction
        {
            get => _dir;

            // The direction is rounded too, so a unit vector may not be exactly length 1
            // afterwards.
            set => _dir = MathHelper.Round(value);
        }

        public override Circle Area => _boundingShape;

        public override ShapeTypes Shape => ShapeTypes.Circle;
    }
}
