/*
 * Abstract base for effects placed in space. It holds the offset and rotation with their reference
 * bases, an optional custom scale, random variation of offset and rotation, and flags for
 * parenting, linking, static world placement and turning particle looping off while held.
 * Subclasses pass their effect type through the protected constructor. These effects are never
 * built into entries: CreateEffectEntry throws, so callers have to route them another way.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class TransformEffectData : EffectData
{
    [SerializeField]
    private EffectTransformTypes _transformType;

    /// <summary>
    /// Transform effects are played by their effect actors (EffectComponent.PlayEffect), not as entries.
    /// </summary>
    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        // The message includes the runtime subclass name. For example, a TargetCommonEffectData
        // instance reports "TargetCommonEffectData is played by an effect actor".
        throw new NotSupportedException(GetType().Name + " is played by an effect actor");
    }
    
    /// <summary>
    /// _offsetBase, _rotationBase and the five flags from _startRotateFromOwner to _isWorldStatic
    /// are protected. Subclasses can therefore write them directly, even where the public property
    /// is read-only.
    /// </summary>
    [SerializeField]
    protected TransformTypes _offsetBase = TransformTypes.world;
    
    [SerializeField]
    protected TransformTypes _rotationBase = TransformTypes.world;
    
    [SerializeField]
    private TransformTypes _rotateType = TransformTypes.none;
    
    [SerializeField]
    private Vector3 _offset;
    
    [SerializeField]
    private Vector3 _rotationDegree = Vector3.zero;
    
    [SerializeField]
    private bool _useCustomScale;
    
    [SerializeField]
    private Vector3 _customScale = Vector3.one;
    
    [SerializeField]
    private bool _ignoreActorsScale;
    
    [SerializeField]
    private bool _applyRandomVariation;
    
    [SerializeField]
    private Vector3 _rotationDegreeVariation = Vector3.zero;
    
    /// <summary>
    /// Initialized from a Vector2, which converts implicitly to a Vector3 with Z set to 0, so the
    /// default is (0,0,0).
    /// </summary>
    [SerializeField]
    private Vector3 _offsetVariation = Vector2.zero;
    
    [SerializeField]
    protected bool _startRotateFromOwner;
    
    [SerializeField]
    protected bool _useRotationLock;
    
    [SerializeField]
    protected bool _isChild;
    
    [SerializeField]
    protected bool _isLinked;

    [SerializeField]
    protected bool _isWorldStatic;

    [SerializeField]
    private bool _particlesLoopOffWhenHold;

    protected TransformEffectData(EffectTypes effectType) : base(effectType)
    {
    }
    
    public EffectTransformTypes TransformType
    {
        get { return _transformType; }
        set { _transformType = value; }
    }
    
    public bool StartRotateFromOwner
    {
        get { return _startRotateFromOwner; }
        set { _startRotateFromOwner = value; }
    }
    
    public bool UseRotationLock
    {
        get { return _useRotationLock; }
    }
    
    public bool IsChild
    {
        get { return _isChild; }
    }
    
    public bool IsLinked
    {
        get { return _isLinked; }
    }

    public bool IsWorldStatic
    {
        get { return _isWorldStatic; }
    }
    
    public TransformTypes OffsetBase
    {
        get { return _offsetBase; }
    }
    
    public TransformTypes RotationBase
    {
        get { return _rotationBase; }
    }
    
    public TransformTypes RotateType
    {
        get { return _rotateType; }
    }
    
    public Vector3 Offset
    {
        get { return _offset; }
    }
    
    public Vector3 RotationDegree
    {
        get { return _rotationDegree; }
    }
    
    public Vector3 CustomScale
    {
        // Returns Vector3.one while the custom scale flag is off, so the stored value has no
        // effect until the flag is set. For example, a stored (2,2,2) with the flag off reads as
        // (1,1,1).
        get { return _useCustomScale ? _customScale : Vector3.one; }
    }
    
    public bool IgnoreActorsScale
    {
        get { return _ignoreActorsScale; }
    }
    
    public bool ApplyRandomVariation
    {
        get { return _applyRandomVariation; }
    }
    
    public Vector3 RotationDegreeVariation
    {
        get { return _rotationDegreeVariation; }
    }
    
    public Vector3 OffsetVariation
    {
        get { return _offsetVariation; }
    }
    
    public bool ParticlesLoopOffWhenHold
    {
        get { return _particlesLoopOffWhenHold; }
    }
}
