/*
 * Oriented box skill shape tied to one target hero, which must not be null.
 */
namespace Battle {
public partial class TargetedBoxShape : Battle.OrientedBoxShape {
    public TargetedBoxShape(Battle.Hero2 source, Battle.Hero2 target, Battle.ProjectileSkill2 skill, UnityEngine.Vector2 direction, UnityEngine.Vector2 center) : base(source, skill, direction, center) {

        // The base constructor has already run at this point, so a null skill fails there before
        // the target is checked.
        if (target == null) {
            throw new System.ArgumentNullException("target");
        }
        this.Target = target;
    }

}
}
