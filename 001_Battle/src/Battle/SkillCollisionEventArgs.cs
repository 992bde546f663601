/*
 * Event data for a projectile skill collision: the skill, the position of the collision and the
 * hero involved. The constructor sets all three once, and their setters are private, so handlers
 * can read them but not change them.
 */
namespace Battle {
public class SkillCollisionEventArgs : System.EventArgs {
    private Battle.ProjectileSkill2 skill;
    private UnityEngine.Vector2 collidedPosition;
    private Battle.Hero2 target;
    /// <summary>
    /// The values are stored as passed, without null checks.
    /// </summary>
    public SkillCollisionEventArgs(Battle.ProjectileSkill2 skill, UnityEngine.Vector2 collidedPosition, Battle.Hero2 target) {
        this.Skill = skill;
        this.CollidedPosition = collidedPosition;
        this.Target = target;
    }

    public Battle.ProjectileSkill2 Skill {
        get {
            return this.skill;
        }
        private set {
            this.skill = value;
        }
    }

    public UnityEngine.Vector2 CollidedPosition {
        get {
            return this.collidedPosition;
        }
        private set {
            this.collidedPosition = value;
        }
    }

    public Battle.Hero2 Target {
        get {
            return this.target;
        }
        private set {
            this.target = value;
        }
    }
}
}
