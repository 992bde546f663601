/*
 * Builds a targeted pulling-projectile skill entry from a PullingProjectileSkill, copying its pull
 * speed and starting with the skill-pulling effect flag off.
 */
namespace Battle
{
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.Core.NMath;

/// <summary>
/// 당기기형 탄환 스킬 엔트리.
/// </summary>
public sealed class PullingMissile : TargetedSkill
{
    //
    // 멤버 변수
    //
    private float mPullSpeed;
    private bool mShouldTakeEffectBySkillPulling;
    private UnityEngine.Vector2 mPullPoint;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자.
    /// </summary>
    public PullingMissile(Hero2 invoker, Hero2 target, PullingProjectileSkill skill, UnityEngine.Vector2 direction)
        : base(invoker, target, skill, direction)
    {
        if (skill == null) { throw new System.ArgumentNullException("skill"); }
        
        // The speed is copied once as a float, so later changes to skill.PullingSpeed do not reach
        // this entry.
        this.mPullSpeed = skill.PullingSpeed;
        this.mShouldTakeEffectBySkillPulling = false;
    }
}
}
