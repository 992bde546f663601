namespace Battle
{
    using VALMEBEX.Core.NMath;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Character;
    using VALMEBEX.GameLogic.Logic;
    using System;
    using UnityEngine;

    // Empty area class is used as a placeholder area instance without a shape.
    internal class EmptySkillArea : SkillArea
    {
        /// <summary>
        /// Still runs the base checks, so even a shapeless area needs a non-null skill with a
        /// non-zero Duration.
        /// </summary>
        public EmptySkillArea(Hero2 caster, AreaSkill skillDef) : base(caster, skillDef)
        { }

        /// <summary>
        /// Throws rather than returning null, so only Shape2, which checks ShapeType first, may be
        /// used generically on this area.
        /// </summary>
        public override OBB RectangleShape => throw new System.NotSupportedException();

        /// <summary>
        /// An area with ShapeType None has no circle; callers must check ShapeType before reading
        /// this.
        /// </summary>
        public override Circle CircleShape => throw new System.NotSupportedException();

        /// <summary>
        /// An area with ShapeType None has no fan; callers must check ShapeType before reading
        /// this.
        /// </summary>
        public override Fan FanShape => throw new System.NotSupportedException();

        /// <summary>
        /// With None, Shape2 returns null, so hit tests on this area must skip a null shape.
        /// </summary>
        public override ShapeTypes ShapeType => ShapeTypes.None;

        /// <summary>
        /// Always the world origin, because no source unit or origin is kept.
        /// </summary>
        public override Vector2 Position => Vector2.zero; // Return a zero vector

        /// <summary>
        /// Always the unit x vector, so a direction is still defined for code that needs one.
        /// </summary>
        public override Vector2 Direction => Vector2.right; // Return a default direction (right)
    }


    // This class represents an area of effect in the shape of a fan (sector).
    internal partial class FanSkillArea : SkillArea
    {
        // Fan area for range test (Shape is sector)
        private VALMEBEX.Core.NMath.Fan fanArea;

        // The fixed direction of the fan when it is spawned at a world position.
        private Vector2 fixedDirection;

        // A function delegate to get the direction of the fan.
        private System.Func<Vector2> getDirection;

        // Constructor used when the fan area is spawned at a world position.
        private FanSkillArea(AreaSkill skillDef, Hero2 caster, Vector2 worldSpawnPSition, Vector2 argPolarDirection) : base(caster, skillDef)
        {
            // Null makes this a fixed-position area; the unit-following constructor sets it
            // instead.
            this.PositionSourceUnit = null; // Set this to null since we're using the world position.
            // Kept apart from fanArea so the spawn point stays known after the fan shape is built.
            this.Origin = worldSpawnPSition; // Set the initial position of the fan.
            // Stored apart from fanArea so the direction accessor assigned below has a fixed value
            // to return.
            this.fixedDirection = argPolarDirection; // Set the direction of the fan.

            // Initialize the Fan shape for the area using the given parameters.
            this.fanArea = new VALMEBEX.Core.NMath.Fan(worldSpawnPSition, skillDef.Width, argPolarDirection,
                VALMEBEX.Core.NMath.MathHelper.DegreeToRadian(skillDef.FanAngle));

            // Assign the function to compute the position.
            this.GetPosition = this.GetOriginPosition;

            // Assign the function to compute the direction.
            this.getDirection = this.GetFixedDirection;

            // Called only after fanArea and both delegates are assigned; running it earlier would
            // see null delegates.
            this.Initialize();

            // Keeps the same call order as the unit-following constructor.
            this.UpdateFanShape();
        }

        // Constructor used when the fan area follows a character.
        private FanSkillArea(AreaSkill skillDef, Hero2 caster, Hero2 positionSource) : base(caster, skillDef)
        {
            // Needed because positionSource is read right away to build the first fan shape.
            if (positionSource == null)
            {
                // Ensure the position source is valid.
                throw new System.ArgumentNullException(nameof(positionSource));
            }

            // Kept so the position and direction delegates can follow this unit after
            // construction.
            this.PositionSourceUnit = positionSource; // Set the position source for the fan.

            // Initialize the Fan shape for the area using the position source's position and direction.
            this.fanArea = new VALMEBEX.Core.NMath.Fan(positionSource.Position, skillDef.Width, positionSource.Direction,
                VALMEBEX.Core.NMath.MathHelper.DegreeToRadian(skillDef.FanAngle));

            // Assign the function to compute the position.
            this.GetPosition = this.GetSourceUnitPosition;

            // Assign the function to compute the direction.
            this.getDirection = this.GetTrackedDirection;

            // Called after the delegates are set, as in the world-position constructor.
            this.Initialize();

            // Also follows the delegate setup, so both constructors initialise in the same order.
            this.UpdateFanShape();
        }

        // The rectangle shape is not used by a fan area.
        public override OBB RectangleShape => throw new System.NotSupportedException();

        // Returns the FanArea for this area, which defines the area of effect in the shape of a fan.
        public override VALMEBEX.Core.NMath.Fan FanShape => this.fanArea;

        // The circle shape is not used by a fan area.
        public override Circle CircleShape => throw new System.NotSupportedException();

        // Override property for ShapeType, returns the type of shape (Fan) for this area.
        public override ShapeTypes ShapeType => ShapeTypes.Fan;

        // Returns the current position of the fan.
        public override Vector2 Position => this.GetPosition();

        // Returns the current direction of the fan.
        public override Vector2 Direction => this.getDirection();
    }
}
