namespace Battle
{
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Skills;
using VALMEBEX.Core.NMath;

/// <summary>
/// 회수형 당기기 스킬 엔트리. 
/// </summary>
public sealed class PullingRecall : ProjectileSkill
{
    //
    // 멤버 변수
    //
    private float mPullSpeed;
    private float mPullDistance;// 어느 위치에서부터 당겨지기 시작할지 거리
    private bool mShouldTakeEffectBySkillPulling;
    private Hero2 mFinalTarget;// 대상에서 효과를 주기 시작할 대상
    private UnityEngine.Vector2 mPullPoint;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자.
    /// </summary>
    public PullingRecall(Hero2 invoker, PullingProjectileSkill skill, UnityEngine.Vector2 startPoint, UnityEngine.Vector2 direction)
        : base(invoker, skill, startPoint, direction)
    {
        if (skill == null) { throw new System.ArgumentNullException("skill"); }

        // The pull distance is measured once, from InitialCenter to the invoker's Destination at
        // construction time. Later movement of the invoker does not update it.
        this.mPullDistance = VALMEBEX.Core.NMath.MathHelper.Distance(this.InitialCenter, this.Invoker.Destination);
        this.mPullSpeed = skill.PullingSpeed;
        this.mShouldTakeEffectBySkillPulling = false;
        // No final target is set yet when the entry is created.
        this.mFinalTarget = null;
    }
}
}
