/*
 * Circular skill area that either stays at a fixed point or follows a unit. Each private
 * constructor chooses where Position comes from by setting the GetPosition delegate, which
 * Position invokes on every read. It then builds the bounding Circle from the start point and the
 * skill's Width, and calls Initialize and UpdateBoundingShape in that order.
 */
using VALMEBEX.Core.NMath;
using VALMEBEX.GameLogic.Data;
using UnityEngine;

namespace Battle
{
    public partial class CircleAreaObject : SkillArea
    {
        private Circle _boundingShape;
        private CircleAreaObject(AreaSkill skill, Hero2 invoker, Vector2 position) : base(invoker, skill)
        {
            PositionSourceUnit = null;
            Origin = position;
            _boundingShape = new Circle(position, skill.Width);
            GetPosition = GetOriginPosition;
            Initialize();
            UpdateBoundingShape();
        }

        private CircleAreaObject(AreaSkill skill, Hero2 invoker, Hero2 positionSource) : base(invoker, skill)
        {
            // A null source fails here with ArgumentNullException, before positionSource.Position
            // is read to build the circle.
            if (positionSource == null)
            {
                throw new System.ArgumentNullException("positionSource");
            }

            PositionSourceUnit = positionSource;
            _boundingShape = new Circle(positionSource.Position, skill.Width);
            GetPosition = GetSourceUnitPosition;
            Initialize();
            UpdateBoundingShape();
        }

        public override Circle CircleShape => _boundingShape;

        public override ShapeTypes ShapeType => ShapeTypes.Circle;

        public override Vector2 Position => GetPosition.Invoke();

        // Direction은 Circle로서 의미없다.
        public override Vector2 Direction => Vector2.right;
    } // class
} // namespace
