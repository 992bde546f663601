namespace Battle
{
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

/// <summary>
/// 기술 엔트리. 특정 유닛과 기술 하나가 묶인 단위.
/// </summary>
public abstract class SkillBase
{
    /// <summary>
    /// Per-level settings this entry runs with; the constructor rejects null, so SkillId and
    /// CurrentSpeed can read it without a check.
    /// </summary>
    internal ProjectileSkill2 skillData;
    private EventHandler<SkillCollisionEventArgs> mkSkillActivated;
    private EventHandler<SkillCollisionEventArgs> mkSkillExpired;

    //
    // 멤버 변수
    //
    private Hero2 mInvoker;// 기술 발동자
    private Hero2 mTarget;// 발동자가 지정한 타겟
    private VALMEBEX.GameLogic.Logic.EntityId mEntityId;
    private float mSpeed;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자.
    /// </summary>
    protected SkillBase(Hero2 invoker, ProjectileSkill2 skill)
    {
        if (skill == null) { throw new System.ArgumentNullException("skill"); }

        // Each entry takes a fresh id from the shared counter at construction, so two entries for
        // the same skill and invoker still get different ids.
        this.mEntityId = EntityTypeCounter.Instance.GenerateEntityId(VALMEBEX.GameLogic.Logic.BattleEntityType.BattleObject);
        this.Invoker = invoker;
        // An entry starts with no target; only subclasses can assign one through the protected
        // setter.
        this.Target = null;
        this.skillData = skill;
        // Speed starts at the level-resolved Speed of the settings; subclasses may change it later
        // through the protected setter.
        this.CurrentSpeed = skill.Speed;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 최대 속력
    /// </summary>
    public abstract float MaxSpeed { get; }

    /// <summary>
    /// 가속도
    /// </summary>
    public abstract float Acceleration { get; }

    /// <summary>
    /// 현재 위치.
    /// </summary>
    public abstract Vector2 Position { get; set; }

    public abstract Vector2 Direction { get; set; }

    /// <summary>
    /// 사각형 범위.
    /// </summary>
    public abstract VALMEBEX.Core.NMath.OBB Bounds { get; }

    /// <summary>
    /// 원형 범위.
    /// </summary>
    public abstract VALMEBEX.Core.NMath.Circle Area { get; }

    /// <summary>
    /// 현재 분포 형태.
    /// </summary>
    public abstract VALMEBEX.GameLogic.Data.ShapeTypes Shape { get; }

    /// <summary>
    /// 기술 발동자.
    /// </summary>
    public Hero2 Invoker
    {
        get { return this.mInvoker; }
        private set { this.mInvoker = value; }
    }

    /// <summary>
    /// 기술 대상.
    /// </summary>
    public Hero2 Target
    {
        get { return this.mTarget; }
        protected set { this.mTarget = value; }
    }

    /// <summary>
    /// 기술 아이디 반환
    /// </summary>
    public VALMEBEX.GameLogic.Logic.EntityId EntityId
    {
        get { return this.mEntityId; }
        private set { this.mEntityId = value; }
    }

    /// <summary>
    /// 기술 Id
    /// </summary>
    public int SkillId { get { return this.skillData.SkillId; } }

    /// <summary>
    /// 기술 속도.
    /// </summary>
    public float CurrentSpeed
    {
        get { return this.mSpeed; }
        protected set { this.mSpeed = value; }
    }

    /// <summary>
    /// 벡터 속도
    /// </summary>
    public Vector2 Velocity
    {
        // Magnitude equals CurrentSpeed only while Direction is a unit vector. For example, speed
        // 5 with direction (0.6, 0.8) gives (3, 4).
        get { return this.CurrentSpeed * this.Direction; }
    }

    /*
     * 정식 이벤트.
     */
    /// <summary>
    /// 스킬 발동 이벤트.
    /// </summary>
    public event System.EventHandler<SkillCollisionEventArgs> Started
    {
        // Handlers are stored in a private delegate, so only this class can raise the event.
        add { this.mkSkillActivated += value; }
        remove { this.mkSkillActivated -= value; }
    }

    /// <summary>
    /// 스킬 수명이 끝남 이벤트.
    /// </summary>
    public event System.EventHandler<SkillCollisionEventArgs> Ended
    {
        add { this.mkSkillExpired += value; }
        remove { this.mkSkillExpired -= value; }
    }

    //
    // 추상 함수
    //
    public abstract void Tick(BattleBase battle);

    protected abstract bool CanAffect(Hero2 hero);

    protected abstract bool CanActivate(BattleBase battle);
}
}
