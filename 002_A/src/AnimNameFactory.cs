/*
 * Builds and splits animation names of the form owner@behaviour. Attack behaviours first ask the
 * hero's visual data for a skill effect and use its animation name as it is. Otherwise the prefix
 * is joined by behaviour group to one of the shared clip names below. The two splitters cut a full
 * name at its first '@', and CombatActor.PlayAnimation uses the behaviour half to decide whether
 * to play anything.
 */
using System.Text;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Character;

internal static class AnimNameFactory
{
    public const string Idle = "idle";
    public const string Move = "move";
    private const string Stunned = "stun";
    private const string Knockback = "knockback";
    private const string Die = "die";
    /// <summary>
    /// Separator between the owner prefix and the clip name; CombatActor builds its names with the
    /// same character.
    /// </summary>
    private const string delimeter = "@";

    // spf와 behavior type 정보로 특정 애니메이션 이름 가져옴
    public static string FindAnimationName(string prefix, HeroVisualData effectRepository, BehaviorTypes behavior, ActionState actionState)
    {
        // The skill effect's name is returned without adding the prefix. If the repository yields
        // null, the behaviour is looked up in the switch below like any other.
        if (behavior.IsAttack())
        {
            var seffect = effectRepository.GetSkillEffectData(behavior, actionState);

            if (seffect != null)
            {
                return seffect.AnimationName;
            }
        }

        // Example: prefix "hero" with Walk yields "hero@move".
        StringBuilder sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append(delimeter);

        switch (behavior)
        {
            case BehaviorTypes.Idle:
            // A dead hero shows the idle animation; the library has no disappear behaviour for the die clip.
            case BehaviorTypes.Dead:
                sb.Append(AnimNameFactory.Idle);
                return sb.ToString();
            case BehaviorTypes.Walk:
            case BehaviorTypes.SeekPosition:
            case BehaviorTypes.Seek:
            case BehaviorTypes.Following:
            case BehaviorTypes.Flee:
            case BehaviorTypes.Evade:
            case BehaviorTypes.Wander:
                sb.Append(AnimNameFactory.Move);
                return sb.ToString();
            case BehaviorTypes.Stunned:
            case BehaviorTypes.Stasis:
                sb.Append(AnimNameFactory.Stunned);
                return sb.ToString();
            case BehaviorTypes.Knockback:
            case BehaviorTypes.Airborn:
                sb.Append(AnimNameFactory.Knockback);
                return sb.ToString();
            default:
                // Unlisted behaviours yield an empty string rather than the half-built "prefix@";
                // CombatActor.PlayAnimation then plays nothing because the behaviour part is
                // empty.
                return string.Empty;
        }
    }

    public static string GetAnimationOwner(string fullAnimationName)
    {
        // Only the first '@' counts: for "a@b@c" the owner is "a", and a name without '@' gives an
        // empty owner.
        int index = fullAnimationName.IndexOf(delimeter);

        if (index >= 0)
        {
            return fullAnimationName.Substring(0, index);
        }

        return string.Empty;
    }

    public static string GetAnimationBehavior(string fullAnimationName)
    {
        int index = fullAnimationName.IndexOf(delimeter);

        if (index >= 0)
        {
            // Returns everything after the first '@': "hero@idle" gives "idle", and "hero@" gives
            // an empty string, which callers treat as nothing to play.
            return fullAnimationName.Substring(index + 1);
        }

        return string.Empty;
    }

}
