using UnityEngine;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Logic;

/// <summary>
/// The client's UI constants for the skill-name balloons of the ultimate panels (atlas, sprites, label gradients).
/// </summary>
public static class Constants
{
    public const string CBT_AtlasPath = "NewGameUI";
    public const string CBT_SkillNameBG = "CBT_Base/SkillNameBG";
    public const string CBT_SupportSkillNameBG = "CBT_Base/SupportSkillNameBG";

    public static readonly Color SkillNameTopColor = new Color(1f, 0.95f, 0.75f);
    public static readonly Color SkillNameBottomColor = new Color(1f, 0.6f, 0.2f);
    public static readonly Color SupportSkillNameTopColor = new Color(0.85f, 1f, 0.85f);
    public static readonly Color SupportSkillNameBottomColor = new Color(0.3f, 0.85f, 0.4f);

    /// <summary>
    /// A support skill aims at its own side only (allies or self), never at an enemy.
    /// </summary>
    public static bool IsSupportSkill(this SkillData skill)
    {
        return skill.TargetSide != TargetSide.None
            && (skill.TargetSide & (TargetSide.Enemy | TargetSide.Enemy_TeamInvoker)) == 0;
    }
}
