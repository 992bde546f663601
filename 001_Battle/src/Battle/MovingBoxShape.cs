/*
 * Rectangular skill area whose position and direction are read through delegates that the
 * constructor chooses. One constructor fixes the area at a given center and direction and lays a
 * path from there. The other follows a source hero and has an unlimited lifespan. Both size the
 * box from the skill's Width and Height and call Initialize and BuildPath only after the box and
 * both delegates are assigned.
 */
namespace Battle {
internal partial class MovingBoxShape : Battle.SkillArea {

    private VALMEBEX.Core.NMath.OBB box;
    private UnityEngine.Vector2 direction;
    private System.Func<UnityEngine.Vector2> getDirection;
    private System.Collections.Generic.IList<UnityEngine.Vector2> waypoints;

    private MovingBoxShape(Battle.AreaSkill skillData, Battle.Hero2 source, UnityEngine.Vector2 center, UnityEngine.Vector2 direction) : base(source, skillData) {
        // No unit is followed here, so the position comes from the stored Origin.
        this.PositionSourceUnit = null;
        this.Origin = center;
        this.direction = direction;

        this.box = new VALMEBEX.Core.NMath.OBB(center, direction, skillData.Width, skillData.Height);
        this.GetPosition = () => this.GetOriginPosition();
        this.getDirection = () => this.GetFixedDirection();

        this.Initialize();
        this.BuildPath();
        // Only this fixed-position constructor calls SetPath, passing the starting center and
        // direction.
        this.SetPath(center, direction);
    }

    private MovingBoxShape(Battle.AreaSkill skillData, Battle.Hero2 source, Battle.Hero2 positionSource) : base(source, skillData) {
        if (positionSource == null) {
            throw new System.ArgumentNullException("positionSource");
        }

        this.PositionSourceUnit = positionSource;
        // With an int.MaxValue lifespan, the following area does not run out by time.
        this.Lifespan = int.MaxValue;

        this.box = new VALMEBEX.Core.NMath.OBB(positionSource.Position, positionSource.Direction, skillData.Width, skillData.Height);
        this.GetPosition = () => this.GetSourceUnitPosition();
        this.getDirection = () => this.GetTrackedDirection();

        this.Initialize();
        this.BuildPath();
    }

    public override VALMEBEX.Core.NMath.OBB RectangleShape {
        get {
            return this.box;
        }
    }

    public override VALMEBEX.GameLogic.Data.ShapeTypes ShapeType {
        get {
            return VALMEBEX.GameLogic.Data.ShapeTypes.Rectangle;
        }
    }

    /// <summary>
    /// Calls the delegate on every read instead of caching a value, so the result reflects
    /// whichever source the constructor chose.
    /// </summary>
    public override UnityEngine.Vector2 Position {
        get {
            return this.GetPosition();
        }
    }

    public override UnityEngine.Vector2 Direction {
        get {
            return this.getDirection();
        }
    }
}
}
