/*
 * Skill shape backed by an oriented box whose center starts at the given point plus the skill's
 * StartOffset. Position and Direction read from and write to that box, rounding each written value
 * through MathHelper.Round. The box itself is exposed as Bounds.
 */
namespace Battle {
public abstract class OrientedBoxShape : Battle.SkillBase {
    internal VALMEBEX.Core.NMath.OBB shapeBox;
    protected OrientedBoxShape(Battle.Hero2 source, Battle.ProjectileSkill2 skill, UnityEngine.Vector2 direction, UnityEngine.Vector2 center) : base(source, skill) {
        // This check runs before skill.StartOffset, Width and Height are read.
        if (skill == null) {
            throw new System.ArgumentNullException("skill");
        }

        this.shapeBox = new VALMEBEX.Core.NMath.OBB(center + skill.StartOffset, direction, skill.Width, skill.Height);
    }

    public override UnityEngine.Vector2 Position {
        get {
            return this.shapeBox.Center;
        }
        set {
            // Because the value is rounded on write, a later read returns the rounded center, not
            // the value that was set.
            this.shapeBox.Center = VALMEBEX.Core.NMath.MathHelper.Round(value);
        }
    }

    public override UnityEngine.Vector2 Direction {
        get {
            return this.shapeBox.Direction;
        }
        set {
            // The setter turns the direction vector into a rounded angle, and the getter reads the
            // direction back from the box as a vector.
            this.shapeBox.Angle = VALMEBEX.Core.NMath.MathHelper.Round(VALMEBEX.Core.NMath.AngleConverter.ToAngle(value));
        }
    }

    /// <summary>
    /// MaxSpeed is the skill's Speed at its level; Acceleration is 0, as the box moves at that
    /// speed from its first tick.
    /// </summary>
    public override float MaxSpeed {
        get {
            return this.skillData.Speed;
        }
    }

    public override float Acceleration {
        get {
            return 0f;
        }
    }

    public override VALMEBEX.GameLogic.Data.ShapeTypes Shape {
        get {
            return VALMEBEX.GameLogic.Data.ShapeTypes.Rectangle;
        }
    }

    public override VALMEBEX.Core.NMath.OBB Bounds {
        get {
            return this.shapeBox;
        }
    }
}
}
