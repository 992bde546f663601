using System.Text;
using VALMEBEX.GameLogic.Actions;
using VALMEBEX.GameLogic.Character;

/// <summary>
/// Builds and splits animation names of the form "owner@behavior".
/// </summary>
internal static class AnimNameFactory
{
    public const string Idle = "idle";
    public const string Move = "move";
    private const string Stunned = "stun";
    private const string Knockback = "knockback";
    private const string Die = "die";
    private const string delimeter = "@";

    // spf와 behavior type 정보로 특정 애니메이션 이름 가져옴
    public static string FindAnimationName(string prefix, HeroVisualData effectRepository, BehaviorTypes behavior, ActionState actionState)
    {
        // A skill's own effect data supplies its animation name. If it has none, the name falls
        // back to the behavior table below.
        if (behavior.IsSkillBehavior())
        {
            var seffect = effectRepository.GetSkillEffectData(behavior, actionState);

            if (seffect != null)
            {
                return seffect.AnimationName;
            }
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append(delimeter);

        switch (behavior)
        {
            case BehaviorTypes.Idle:
            // A dead hero shows the idle animation, and the die clip is used only for Disappear.
            case BehaviorTypes.Dead:
                sb.Append(AnimNameFactory.Idle);
                return sb.ToString();
            case BehaviorTypes.Move:
            case BehaviorTypes.MoveToLocation:
            case BehaviorTypes.PursueMove:
            case BehaviorTypes.PursueMoveTarget:
            case BehaviorTypes.EvadeMove:
            case BehaviorTypes.EvadeMoveTarget:
            case BehaviorTypes.EvadeMoveDirection:
            case BehaviorTypes.CatchUpMove:
            case BehaviorTypes.SpawnMove:
                sb.Append(AnimNameFactory.Move);
                return sb.ToString();
            case BehaviorTypes.Stun:
            case BehaviorTypes.Paralyze:
                sb.Append(AnimNameFactory.Stunned);
                return sb.ToString();
            case BehaviorTypes.Knockback:
            case BehaviorTypes.KnockbackMove:
                sb.Append(AnimNameFactory.Knockback);
                return sb.ToString();
            case BehaviorTypes.Disappear:
                sb.Append(AnimNameFactory.Die);
                return sb.ToString();
            default:
                // Behaviors not listed give an empty name, not just the prefix.
                return string.Empty;
        }
    }

    public static string GetAnimationOwner(string fullAnimationName)
    {
        int index = fullAnimationName.IndexOf(delimeter);

        if (index >= 0)
        {
            return fullAnimationName.Substring(0, index);
        }

        return string.Empty;
    }

    public static string GetAnimationBehavior(string fullAnimationName)
    {
        // Splits at the first "@", so a name like "a@b@c" gives behavior "b@c".
        int index = fullAnimationName.IndexOf(delimeter);

        if (index >= 0)
        {
            return fullAnimationName.Substring(index + 1);
        }

        return string.Empty;
    }

}
