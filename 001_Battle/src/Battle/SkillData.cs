namespace Battle
{
using System;
using System.Collections.Generic;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;
using VALMEBEX.GameLogic.Data;
using VALMEBEX.GameLogic.Skills;

/// <summary>
/// 스킬 데이터 클래스.
/// 스킬의 설계도.
/// </summary>
public partial class SkillState
{
    //
    // 상수
    //
    public const int MinLevel = 1;
    public const int MaxLevel = 10;
    public const int NoValue = -1;

    //
    // 멤버 변수
    //
    private int mSkillId;
    private VALMEBEX.GameLogic.Data.SkillData mDesign;
    private int mSkillLevel;
    private bool mIsNormalAttackSkill;
    private int mStartCoolTimeInFrame;
    private int mCoolTimeInFrame;
    private float mRange;
    private System.Collections.Generic.IDictionary<SkillEventTypes, SkillEffect2> mEffectTable;

    //
    // 생성자
    //
    /// <summary>
    /// 기본 생성자
    /// </summary>
    public SkillState(VALMEBEX.GameLogic.Data.SkillData data, int level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.mDesign = data;

        // The level is clamped to 1..10 before storage. A level of 0 becomes 1 and 15 becomes 10.
        this.Level = VALMEBEX.Core.NMath.MathHelper.Clamp(level, SkillState.MinLevel, SkillState.MaxLevel);// 스킬 초기화

        //
        // 그 외의 데이터 초기화
        //
        this.InitData();

        this.IsNormalAttackSkill = false; // 평타 아님

        //
        // 파라미터 DB 로드
        //
        this.EffectTable = new Dictionary<SkillEventTypes, SkillEffect2>();

        // An empty design table leaves an empty, non-null EffectTable. The indexer assignment
        // means duplicate keys overwrite each other instead of throwing.
        foreach (var effectDataPair in data.EffectTable)
        {
            // The factory receives the unclamped level argument, not Level, so an out-of-range
            // level reaches it as given.
            this.EffectTable[effectDataPair.Key] = EffectFactory.Create(effectDataPair.Value, this.SkillId, level);
        }
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 기술 id
    /// </summary>
    public int SkillId { get { return this.mDesign.SkillId; } }

    /// <summary>
    /// 기술 레벨
    /// </summary>
    public int Level
    {
        get { return this.mSkillLevel; }
        set { this.mSkillLevel = value; }
    }

    /// <summary>
    /// 금지 매치 타입
    /// </summary>
    public VALMEBEX.GameLogic.Data.MatchTypes DisabledMatch { get { return this.mDesign.DisabledMatchType; } }


    /// <summary>
    /// 기술 타입
    /// </summary>
    public SkillTypes SkillType { get { return this.mDesign.SkillType; } }


    /// <summary>
    /// 기술 유니크 네임
    /// </summary>
    public string UniqueName { get { return this.mDesign.UniqueName; } }

    /// <summary>
    /// 발동 조건 : 아군인지 적군인지
    /// </summary>
    public VALMEBEX.GameLogic.Logic.TargetSide TargetSide { get { return this.mDesign.TargetSide; } }

    /// <summary>
    /// 평타 기술 여부
    /// </summary>
    public bool IsNormalAttackSkill
    {
        get { return this.mIsNormalAttackSkill; }
        private set { this.mIsNormalAttackSkill = value; }
    }

    /// <summary>
    /// 시작 쿨타임
    /// </summary>
    public int StartCoolTime
    {
        get { return this.mStartCoolTimeInFrame; }
        private set { this.mStartCoolTimeInFrame = value; }
    }

    /// <summary>
    /// 기본 쿨타임. 모든 스킬은 쿨타임만큼 쿨다운 전까지는 스킬을 다시 쓸 수 없다. 0이면 쿨타임이 없는 것이나 마찬가지.
    /// </summary>
    public int CoolTime
    {
        get { return this.mCoolTimeInFrame; }
        private set { this.mCoolTimeInFrame = value; }
    }

    /// <summary>
    /// 인덱스
    /// </summary>
    public int Index { get { return this.mSkillId; } }

    /// <summary>
    /// 쿨타임을 TimeSpan으로 반환
    /// </summary>
    public TimeSpan CoolTimeSpan { get { return new TimeSpan(this.CoolTime * 333333); } }

    /// <summary>
    /// 사거리
    /// </summary>
    public float Range
    {
        get { return this.mRange; }
        private set { this.mRange = value; }
    }

    //
    // 퍼블릭 함수
    //
    /// <summary>
    /// 효과
    /// </summary>
    public System.Collections.Generic.IDictionary<SkillEventTypes, SkillEffect2> EffectTable
    {
        get { return this.mEffectTable; }
        private set { this.mEffectTable = value; }
    }
}






/// <summary>
/// 탄환을 사용하는 스킬.
/// 스킬의 설계도.
/// </summary>
public class ProjectileSkill2 : SkillState
{
    //
    // 멤버 변수
    //
    private ProjectileTypes mProjectileType;
    private bool mPiercing;
    private bool mWaitForProjectileExpire;
    private ShapeTypes mShape;
    private float mWidth;
    private float mHeight;
    private float mSpeed;
    private float mMaxDistance;
    private float mSplashRadius;
    private Vector2 mStartOffset;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="data"></param>
    public ProjectileSkill2(ProjectileSkillData data, int level)
        : base(data, level)
    {
        // The base constructor has already dereferenced data by this point, so this check only
        // repeats that guarantee.
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.ProjectileType = data.ProjectileType;
        this.Shape = data.Shape;
        this.Piercing = data.Piercing;
        this.WaitForProjectileExpire = data.WaitForProjectileExpire;
        this.StartOffset = data.StartOffset;
        // The level-table values use the constructor's level argument. If GetValueOrDefaultByClamp
        // clamps the index as its name says, out-of-range levels map to the table ends.
        this.Width = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.WidthByLevel, level);
        this.Height = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.HeightByLevel, level);
        this.Speed = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.SpeedByLevel, level);
        this.SplashRadius = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.SplashRadiusByLevel, level);
        this.MaxDistance = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.MaxDistanceByLevel, level);
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 탄환 타입
    /// </summary>
    public ProjectileTypes ProjectileType
    {
        get { return this.mProjectileType; }
        set { this.mProjectileType = value; }
    }

    /// <summary>
    /// 관통 여부
    /// </summary>
    public bool Piercing
    {
        get { return this.mPiercing; }
        set { this.mPiercing = value; }
    }

    /// <summary>
    /// 탄환이 사라질 때까지 대기할지 여부
    /// </summary>
    public bool WaitForProjectileExpire
    {
        get { return this.mWaitForProjectileExpire; }
        set { this.mWaitForProjectileExpire = value; }
    }

    /// <summary>
    /// 형태
    /// </summary>
    public ShapeTypes Shape
    {
        get { return this.mShape; }
        set { this.mShape = value; }
    }

    /// <summary>
    /// 넓이
    /// </summary>
    public float Width
    {
        get { return this.mWidth; }
        set { this.mWidth = value; }
    }

    /// <summary>
    /// 높이
    /// </summary>
    public float Height
    {
        get { return this.mHeight; }
        set { this.mHeight = value; }
    }

    /// <summary>
    /// 스킬 속도
    /// </summary>
    public float Speed
    {
        get { return this.mSpeed; }
        set { this.mSpeed = value; }
    }

    /// <summary>
    /// 최대 사거리
    /// </summary>
    public float MaxDistance
    {
        get { return this.mMaxDistance; }
        set { this.mMaxDistance = value; }
    }

    /// <summary>
    /// 충돌 이펙트가 터지는 범위
    /// </summary>
    public float SplashRadius
    {
        get { return this.mSplashRadius; }
        set { this.mSplashRadius = value; }
    }


    /// <summary>
    /// 시작 오프셋
    /// </summary>
    public Vector2 StartOffset
    {
        get { return this.mStartOffset; }
        set { this.mStartOffset = value; }
    }
}








/// <summary>
/// 당기기형 탄환 스킬.
/// 스킬의 설계도.
/// </summary>
public class PullingProjectileSkill : ProjectileSkill2
{
    //
    // 멤버 변수
    //
    private float mPullSpeed;

    //
    // 생성자
    //
    public PullingProjectileSkill(PullingProjectileSkillData data, int level)
        : base(data, level)
    {
        // The data argument has no null check here; a null value fails in the base constructor
        // first.
        this.PullingSpeed = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.PullSpeedByLevel, level);
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 당기는 속력.
    /// </summary>
    public float PullingSpeed
    {
        get { return this.mPullSpeed; }
        set { this.mPullSpeed = value; }
    }
}






/// <summary>
/// 부메랑형 스킬.
/// 스킬의 설계도.
/// </summary>
public class BoomerangProjectileSkill : ProjectileSkill2
{
    //
    // 멤버 변수
    //
    private float mReturnSpeed;
    private int mEndWaitFrame;

    //
    // 생성자
    //
    public BoomerangProjectileSkill(BoomerangProjectileSkillData data, int level)
        : base(data, level)
    {
        this.ReturnSpeed = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ReturnSpeedByLevel, level);
        // EndWaitFrame is a fixed count taken from data and does not vary with level, unlike
        // ReturnSpeed.
        this.EndWaitFrame = data.EndWaitFrame;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 복귀 속력.
    /// </summary>
    public float ReturnSpeed
    {
        get { return this.mReturnSpeed; }
        set { this.mReturnSpeed = value; }
    }

    /// <summary>
    /// 정점에 도달했을 때 복귀핼 틱 수
    /// </summary>
    public int EndWaitFrame
    {
        get { return this.mEndWaitFrame; }
        set { this.mEndWaitFrame = value; }
    }
}




/// <summary>
/// 이동사격형 스킬.
/// 스킬의 설계도.
/// </summary>
public class MultipleMovingShotSkill : ProjectileSkill2
{
    //
    // 멤버 변수
    //
    private float mMovingDistance;
    private float mMovingDirectionInDegree;

    //
    // 생성자
    //
    public MultipleMovingShotSkill(MultipleMovingShotSkillData data, int level)
        : base(data, level)
    {
        this.MovingDistance = data.MovingDistance;
        // The direction angle is in degrees, relative to the skill direction, and is stored
        // without any conversion to radians.
        this.MovingDirectionInDegree = data.MovingDirectionInDegree;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 이동 간격 거리
    /// </summary>
    public float MovingDistance
    {
        get { return this.mMovingDistance; }
        set { this.mMovingDistance = value; }
    }

    /// <summary>
    /// 이동 방향 (기술 방향 기준, 디그리)
    /// </summary>
    public float MovingDirectionInDegree
    {
        get { return this.mMovingDirectionInDegree; }
        set { this.mMovingDirectionInDegree = value; }
    }
}




/// <summary>
/// 돌진형 스킬.
/// 스킬의 설계도.
/// </summary>
public class ChargeSkill : SkillState
{
    //
    // 멤버 변수
    //
    private float mChargeSpeed;
    private float mSplashRadius;
    private float mAttackPhaseTargetableRange;


    //
    // 생성자
    //
    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="data"></param>
    public ChargeSkill(ChargeSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.ChargeSpeed = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ChargeSpeedByLevel, level);
        this.SplashRadius = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.SplashRadiusByLevel, level);
        // AttackPhaseTargetableRange does not vary with level, while ChargeSpeed and SplashRadius
        // are looked up per level.
        this.AttackPhaseTargetableRange = data.AttackPhaseTargetableRange;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 돌진 속도
    /// </summary>
    public float ChargeSpeed
    {
        get { return this.mChargeSpeed; }
        private set { this.mChargeSpeed = value; }
    }

    /// <summary>
    ///  충돌이 난 이펙트를 터드릴 스플래쉬 반경
    /// </summary>
    public float SplashRadius
    {
        get { return this.mSplashRadius; }
        set { this.mSplashRadius = value; }
    }

    /// <summary>
    /// 공격 페이즈에서 스킬 적중 판정을 받는 최대 거리
    /// </summary>
    public float AttackPhaseTargetableRange
    {
        get { return this.mAttackPhaseTargetableRange; }
        private set { this.mAttackPhaseTargetableRange = value; }
    }
}





/// <summary>
/// 텔레포트기.
/// 스킬의 설계도.
/// </summary>
public class TeleportSkill : SkillState
{
    //
    // 멤버 변수
    //
    private float mDistancePastTarget;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="data"></param>
    public TeleportSkill(TeleportSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.DistancePastTarget = data.DistancePastTarget;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 지정 대상을 지나쳐 순간이동할 거리
    /// </summary>
    public float DistancePastTarget
    {
        get { return this.mDistancePastTarget; }
        private set { this.mDistancePastTarget = value; }
    }
}



/// <summary>
/// 충돌시 데미지를 주는 돌진기
/// 스킬의 설계도.
/// </summary>
public class DamagingChargeSkill : SkillState
{
    //
    // 멤버 변수
    //
    private VALMEBEX.Core.NMath.TransitionType mTransitionType;
    private float mEffectRadius;
    private float mChargeDistance;
    private bool mActionChangeBeforeCharge;
    private bool mActionChangeAfterCharge;

    //
    // 생성자
    //
    /// <summary>
    /// 기본 생성자
    /// </summary>
    /// <param name="data"></param>
    public DamagingChargeSkill(DamagingChargeSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.TransitionType = data.TransitionType;
        this.EffectRadius = data.EffectRadius;
        // Of the charge values, only ChargeDistance varies with level; TransitionType,
        // EffectRadius and the action flags come straight from data.
        this.ChargeDistance = SkillTypeCatalog.GetValueOrDefaultByClamp<float>(data.ChargeDistanceByLevel, level);
        this.ActionChangeBeforeCharge = data.ActionChangeBeforeCharge;
        this.ActionChangeAfterCharge = data.ActionChangeAfterCharge;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 이동 테입
    /// </summary>
    public VALMEBEX.Core.NMath.TransitionType TransitionType
    {
        get { return this.mTransitionType; }
        private set { this.mTransitionType = value; }
    }

    /// <summary>
    /// 이펙트 발생 범위
    /// </summary>
    public float EffectRadius
    {
        get { return this.mEffectRadius; }
        private set { this.mEffectRadius = value; }
    }

    /// <summary>
    /// 돌진 거리
    /// </summary>
    public float ChargeDistance
    {
        get { return this.mChargeDistance; }
        private set { this.mChargeDistance = value; }
    }

    /// <summary>
    /// 돌진 직전 액션 변경 여부
    /// </summary>
    public bool ActionChangeBeforeCharge
    {
        get { return this.mActionChangeBeforeCharge; }
        private set { this.mActionChangeBeforeCharge = value; }
    }

    /// <summary>
    /// 돌진 직후 액션 변경 여부
    /// </summary>
    public bool ActionChangeAfterCharge
    {
        get { return this.mActionChangeAfterCharge; }
        private set { this.mActionChangeAfterCharge = value; }
    }
}






/// <summary>
/// 오브젝트 설치 스킬.
/// 스킬 설계도.
/// </summary>
public class TrapSkill : SkillState
{
    //
    // 멤버 변수
    //
    private float mTriggerRadius;
    private int mTrapDuration;
    private int mSetDelay;
    private bool mDestroyOnTrigger;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자.
    /// </summary>
    /// <param name="data"></param>
    public TrapSkill(TrapSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.TriggerRadius = data.TriggerRadius;
        // TrapDuration and SetDelay are integer counts copied as given, with no validation of
        // their sign.
        this.TrapDuration = data.TrapDuration;
        this.SetDelay = data.SetDelay;
        this.DestroyOnTrigger = data.DestroyOnTrigger;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 함정 발동 반경
    /// </summary>
    public float TriggerRadius
    {
        get { return this.mTriggerRadius; }
        set { this.mTriggerRadius = value; }
    }

    /// <summary>
    /// 함정 지속 시간.
    /// </summary>
    public int TrapDuration
    {
        get { return this.mTrapDuration; }
        set { this.mTrapDuration = value; }
    }

    /// <summary>
    /// 함정 설치 후 작동하기 직전까지의 대기시간
    /// </summary>
    public int SetDelay
    {
        get { return this.mSetDelay; }
        set { this.mSetDelay = value; }
    }

    /// <summary>
    /// 함정이 발동되면 사라질지 여부
    /// </summary>
    public bool DestroyOnTrigger
    {
        get { return this.mDestroyOnTrigger; }
        set { this.mDestroyOnTrigger = value; }
    }
}




/// <summary>
/// 틱 데미지를 주는 함정형 스킬.
/// 스킬 설계도.
/// </summary>
public class DotTrapSkill : TrapSkill
{
    //
    // 멤버 변수
    //
    private int mCheckPeriod;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자.
    /// </summary>
    /// <param name="data"></param>
    public DotTrapSkill(DotTrapSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        // CheckPeriod is copied without validation, so a value of 0 or a negative value reaches
        // whatever code uses it unchanged.
        this.CheckPeriod = data.CheckPeriod;
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 얼마나 자주 체크하고 계산해서 틱뎀을 입힐지 주기
    /// </summary>
    public int CheckPeriod
    {
        get { return this.mCheckPeriod; }
        set { this.mCheckPeriod = value; }
    }
}





/// <summary>
/// 범위형 스킬.
/// circle, obb, fan 따위가 있다.
/// 스킬의 설계도.
/// </summary>
public partial class AreaSkill : SkillState
{
    //
    // 멤버 변수
    //
    private ShapeTypes mShape;
    private float mWidth;
    private float mHeight;
    private float mFanAngle;
    private int mDuration;
    private int mCastingTime;
    private PositionSourceTypes mPositionSource;
    private IList<int> mHitFrames;
    private AreaHitIntervalProperty? mHitIbtervalProperty;
    private AreaCollisionProperty? mCollisionProperty;

    //
    // 생성자
    //
    /// <summary>
    /// ObbAreaSkillData: OBB 스킬의 생성자
    /// CircleAreaSkillData: 원형 스킬의 생성자
    /// FanAreaSkillData: 부채꼴 스킬의 생성자
    /// EntireAreaSkillData: 전역 스킬의 생성자
    /// </summary>
    public AreaSkill(AreaSkillData data, int level)
        : base(data, level)
    {
        // The casts are checked in sequence and none is exclusive. Data of a type outside these
        // four leaves the shape fields at their defaults. Data that matches more than one type
        // runs each matching Init, and the later one wins.
        VALMEBEX.GameLogic.Data.CircleAreaSkillData cycle = data as VALMEBEX.GameLogic.Data.CircleAreaSkillData;
        if (cycle != null)
        {
            this.InitCircle(cycle, level);
        }

        VALMEBEX.GameLogic.Data.ObbAreaSkillData ob = data as VALMEBEX.GameLogic.Data.ObbAreaSkillData;
        if (ob != null)
        {
            this.InitObb(ob, level);
        }

        // 부채꼴 범위 기술
        VALMEBEX.GameLogic.Data.FanAreaSkillData fan = data as VALMEBEX.GameLogic.Data.FanAreaSkillData;
        if (fan != null)
        {
            this.InitFan(fan, level);
        }

        // 전역 범위 기술
        VALMEBEX.GameLogic.Data.EntireAreaSkillData entire = data as VALMEBEX.GameLogic.Data.EntireAreaSkillData;
        if (entire != null)
        {
            this.InitEntire(entire, level);
        }
    }

    /// <summary>
    /// Overload resolution selects this constructor only when the static type is ObbAreaSkillData;
    /// a reference typed as AreaSkillData goes through the cast chain above.
    /// </summary>
    public AreaSkill(ObbAreaSkillData data, int level)
        : base(data, level)
    {
        this.InitObb(data, level);
    }

    public AreaSkill(CircleAreaSkillData data, int level)
        : base(data, level)
    {
        this.InitCircle(data, level);
    }

    // 부채꼴 범위 기술
    public AreaSkill(FanAreaSkillData data, int level)
        : base(data, level)
    {
        this.InitFan(data, level);
    }

    // 전역 범위 기술
    public AreaSkill(EntireAreaSkillData data, int level)
        : base(data, level)
    {
        this.InitEntire(data, level);
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 분포 타입
    /// </summary>
    public ShapeTypes Shape
    {
        get { return this.mShape; }
        private set { this.mShape = value; }
    }

    /// <summary>
    /// 넓이.
    /// </summary>
    public float Width
    {
        get { return this.mWidth; }
        private set { this.mWidth = value; }
    }

    /// <summary>
    /// 높이.
    /// </summary>
    public float Height
    {
        get { return this.mHeight; }
        private set { this.mHeight = value; }
    }

    /// <summary>
    /// 부채꼴이라면 한쪽 팔과 가운데 길이가 이루는 사잇각.
    /// 부채꼴이 아니라면 무의미한 값
    /// </summary>
    public float FanAngle
    {
        get { return this.mFanAngle; }
        private set { this.mFanAngle = value; }
    }

    /// <summary>
    /// 몇 프레임 동안 존재할 것인지
    /// </summary>
    public int Duration
    {
        get { return this.mDuration; }
        private set { this.mDuration = value; }
    }

    /// <summary>
    /// 스킬을 소환한 뒤부터 몇 프레임이 지나고 판정을 내리기 시작할지.
    /// </summary>
    public int CastingTime
    {
        get { return this.mCastingTime; }
        private set { this.mCastingTime = value; }
    }

    /// <summary>
    /// 범위형 스킬의 위치 타입.
    /// </summary>
    public PositionSourceTypes PositionSource
    {
        get { return this.mPositionSource; }
        private set { this.mPositionSource = value; }
    }

    /// <summary>
    /// 타격 시간.
    /// </summary>
    public IList<int> HitFrames
    {
        get { return this.mHitFrames; }
        private set { this.mHitFrames = value; }
    }

    /// <summary>
    /// HitIntervalProperty. null일 경우 단일 타격 타입.
    /// </summary>
    public AreaHitIntervalProperty? HitIntervalProperty
    {
        // A null value means the area hits once, as a single strike.
        get { return this.mHitIbtervalProperty; }
        private set { this.mHitIbtervalProperty = value; }
    }

    /// <summary>
    /// 겹치는 대상이 있을 경우의 충돌 처리 속성
    /// </summary>
    public AreaCollisionProperty? CollisionProperty
    {
        get { return this.mCollisionProperty; }
        private set { this.mCollisionProperty = value; }
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 충돌 처리 속성을 가진 기술인지?
    /// </summary>
    public bool HasCollision { get { return this.CollisionProperty.HasValue; } }
}





/// <summary>
/// 필살기 스킬.
/// 스킬의 설계도.
/// </summary>
public class MusashiUltimateSkill : SkillState
{
    //
    // 멤버 변수
    //
    private float mDistancePastTarget;
    private float mNextTargetSearchRange;
    private int mHitCount;

    //
    // 생성자
    //
    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="data"></param>
    public MusashiUltimateSkill(MusashiUltimateSkillData data, int level)
        : base(data, level)
    {
        if (data == null) { throw new System.ArgumentNullException("data"); }

        this.DistancePastTarget = data.DistancePastTarget;
        this.NextTargetSearchRange = data.NextTargetSearchRange;
        // HitCount is looked up per level, while both distance values come from data unchanged.
        this.HitCount = SkillTypeCatalog.GetValueOrDefaultByClamp<int>(data.HitCountByLevel, level);
    }

    //
    // 프로퍼티
    //
    /// <summary>
    /// 지정 대상을 지나쳐 이동할 거리
    /// </summary>
    public float DistancePastTarget
    {
        get { return this.mDistancePastTarget; }
        private set { this.mDistancePastTarget = value; }
    }

    /// <summary>
    /// 다음 대상을 찾는 범위
    /// </summary>
    public float NextTargetSearchRange
    {
        get { return this.mNextTargetSearchRange; }
        private set { this.mNextTargetSearchRange = value; }
    }

    /// <summary>
    /// 타격 횟수
    /// </summary>
    public int HitCount
    {
        get { return this.mHitCount; }
        private set { this.mHitCount = value; }
    }
}
}
