/*
 * Oriented box skill shape that remembers the center it was created at and starts with two empty
 * hero sets, one for hit targets and one for collided targets.
 */
namespace Battle {
public partial class CollisionBoxShape : Battle.OrientedBoxShape {
    private UnityEngine.Vector2 origin;
    private System.Collections.Generic.HashSet<Battle.Hero2> hitTargets;
    private System.Collections.Generic.HashSet<Battle.Hero2> collidedTargets;
    public CollisionBoxShape(Battle.Hero2 source, Battle.ProjectileSkill2 skill, UnityEngine.Vector2 direction, UnityEngine.Vector2 center) : base(source, skill, direction, center) {
        // origin stores the center as it was passed in, while the base box center also has the
        // skill's StartOffset added.
        this.origin = center;
        // A HashSet ignores repeated adds, so each hero appears at most once in each set.
        this.hitTargets = new System.Collections.Generic.HashSet<Battle.Hero2>();
        this.collidedTargets = new System.Collections.Generic.HashSet<Battle.Hero2>();
    }
}
}
