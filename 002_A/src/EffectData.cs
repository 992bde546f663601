/*
 * Abstract serializable base for effect definitions. It holds the timing frames, targeting,
 * easing, prerequisite and playback flags that Unity serializes. Each subclass passes its
 * EffectTypes to the protected constructor and implements CreateEffectEntry to turn the data into
 * a runtime entry for a given source, target and option. CompareTo orders mixed subclasses by sort
 * index, then trigger type, then effect type. AddLifeFrame lets subclasses attach a LifeFrame so a
 * spawned object destroys itself after a frame count.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class EffectData : IComparable<EffectData>
{

    [SerializeField]
    private EffectTriggerTypes _effectTriggerType;
    [SerializeField]
    private bool _disable = false;
    [SerializeField]
    private EffectTargets _effectToTarget;
    [SerializeField]
    private int _startFrame;        // 타격 후 발동.
    [SerializeField]
    private int _easeInFrame;       // 이펙트에 개별적으로 작용.
    [SerializeField]
    private int _keepFrame;         // 타인 모두에게 작용.
    [SerializeField]
    private int _easeOutFrame;      // 이펙트에 개별적으로 작용.
    [SerializeField]
    private int _holdFrame;         // 동작 잠시 머추기.
    [SerializeField]
    private bool _permanent;        // 파괴 안시킴. 마지막에 시킬게..
    [SerializeField]
    private bool _currentAnimation = false;        // current animation에 걸리는 것.
    [SerializeField]
    private int _currentAnimationCounter;        // current animation에 걸리는 카운터.
    [SerializeField]
    private bool _syncAttribute = false;        // 타격 이펙트 등에 싱크
    [SerializeField]
    private AnimationCurve _easingCurve;
    [SerializeField]
    private EffectPrerequisite _prerequisite;       // 선제조건.
    [SerializeField]
    private PrerequisiteTypes _effectCondition;    // 컨디션 타입.
    [SerializeField]
    private string _comment;
    [SerializeField]
    private int _sortIndex;
    [SerializeField]
    private EaseTypes _easeType;
    [SerializeField]
    private string _syncAttributeName = string.Empty;
    [SerializeField]
    private bool _dontInitAnimationCancel;
    [SerializeField]
    private bool _cancellable;           // 파괴 시킴. 바로 시킬게.
    [SerializeField]
    private bool _ignoreTimeScale;        // 타임스케일에 상관없이 재생
    [SerializeField]
    private bool _playEffectOnce;        // 한번만 재생
    [SerializeField]
    private bool _repeatEffect;        // 루프 재생
    [SerializeField]
    private EffectClosingLevel _closingLevel;       // 이펙트 없애기 위하여. effect setting에서만 사용.

    // 편의상.
    protected EffectTypes _effectType;

    /// <summary>
    /// Factory each subclass implements, wrapping itself together with the source, target and
    /// option in its own EffectEntry type.
    /// </summary>
    public abstract EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option);

    // constructor
    protected EffectData(EffectTypes effectType)
    {
        // _effectType carries no SerializeField, so its value comes only from the subclass
        // constructor and never from saved data.
        _effectType = effectType;
    }

    public EffectTriggerTypes EffectTriggerType
    {
        set { _effectTriggerType = value; }
        get { return _effectTriggerType; }
    }

    public bool IsPassiveTriggeredEffect()
    {
        // True only for the four trigger types skillHeal, skillHit, buff and debuff; every other
        // trigger type gives false.
        return (_effectTriggerType == EffectTriggerTypes.skillHeal || _effectTriggerType == EffectTriggerTypes.skillHit ||
            _effectTriggerType == EffectTriggerTypes.buff || _effectTriggerType == EffectTriggerTypes.debuff);
    }

    public bool Disable { get { return _disable; } }

    public EffectTargets EffectTarget
    {
        set { _effectToTarget = value; }
        get { return _effectToTarget; }
    }

    public int StartFrame
    {
        set { _startFrame = value; }
        get { return _startFrame; }
    }

    public int EaseInFrame
    {
        set { _easeInFrame = value; }
        get { return _easeInFrame; }
    }

    public int KeepFrame
    {
        set { _keepFrame = value; }
        get { return _keepFrame; }
    }

    public int EaseOutFrame
    {
        set { _easeOutFrame = value; }
        get { return _easeOutFrame; }
    }

    public int HoldFrame
    {
        set { _holdFrame = value; }
        get { return _holdFrame; }
    }

    public bool Permanent
    {
        set { _permanent = value; }
        get { return _permanent; }
    }

    public bool IsAnimationLinked
    {
        get { return _currentAnimation; }
    }

    public int CurrentAnimationCounter
    {
        get { return _currentAnimationCounter; }
    }

    public bool SyncAttribute
    {
        // Both conditions must hold: with the flag on but _syncAttributeName empty or null, this
        // still reads false.
        get { return _syncAttribute && !string.IsNullOrEmpty(_syncAttributeName); }
    }

    public string SyncAttributeName
    {
        get { return _syncAttributeName; }
    }

    public AnimationCurve EasingCurve
    {
        get { return _easingCurve; }
    }

    public EffectPrerequisite Prerequisite
    {
        set { _prerequisite = value; }
        get { return _prerequisite; }
    }

    public PrerequisiteTypes EffectCondition
    {
        set { _effectCondition = value; }
        get { return _effectCondition; }
    }

    public string Comment
    {
        set { _comment = value; }
        get { return _comment; }
    }

    public int SortIndex
    {
        get { return _sortIndex; }
    }

    public EaseTypes EaseType
    {
        get { return _easeType; }
    }
    public bool DontInitAnimationCancel
    {
        // The setter is protected, so only subclasses can change this flag; outside code can only
        // read it.
        protected set { _dontInitAnimationCancel = value; }
        get { return _dontInitAnimationCancel; }
    }

    public bool Cancellable
    {
        get { return _cancellable; }
    }
    public bool IgnoreTimeScale
    {
        set { _ignoreTimeScale = value; }
        get { return _ignoreTimeScale; }
    }

    public bool PlayEffectOnce
    {
        get { return _playEffectOnce; }
    }

    public bool IsLoop
    {
        get { return _repeatEffect; }
    }

    public EffectClosingLevel ClosingLevel
    {
        get { return _closingLevel; }
        set { _closingLevel = value; }
    }

    public EffectTypes EffectType { get { return _effectType; } }
    /// <summary>
    /// LifeFrame converts frames to seconds at its default rate of 30, so a frameNumber of 60
    /// destroys the object about two seconds after the component starts.
    /// </summary>
    protected void AddLifeFrame(GameObject effect, int frameNumber)
    {
        var lf = effect.AddComponent<LifeFrame>();
        lf.Frame = frameNumber;
    }

    #region IComparable<EffectData> 멤버

    public int CompareTo(EffectData other)
    {
        // Equal sort indices fall through to trigger type, then effect type, so effects sharing an
        // index still get a fixed relative order.
        if (other.SortIndex == _sortIndex)
        {

			var effectType = (int)EffectTriggerType - (int)other.EffectTriggerType;
			// Enum values are subtracted as ints: trigger types 2 and 5 give -3, so this effect
			// sorts first; if trigger types match, the effect type difference decides, and 0 means
			// equal rank.
			return (effectType == 0)? (int)EffectType - (int)other.EffectType : effectType;
        }
        else
        {
            // A lower sort index sorts earlier: indices 1 and 4 give -3.
            return _sortIndex - other.SortIndex;
        }
    }

    #endregion

    /// <summary>
    /// Base effects reference no asset, so this reports false; subclasses that hold assets override
    /// it, as NormalEffectData does.
    /// </summary>
    public virtual bool HasNullAsset()
    {
        return false;
    }
}
