/*
 * Holds the serialized configuration for a projectile effect. It covers the asset to fly, how the
 * path is chosen (ProjectileTypes), speed and return speed, aiming at a target's height, an
 * optional hit frame, parabolic or curve-driven custom paths, and a firework launch phase. Offset,
 * rotation and scale settings are inherited from TransformEffectData. Like that base, this class
 * is never turned into an effect entry; other code reads its getters. Most values are fixed once
 * loaded. Speed can be set at runtime, and PathAmplitude may compute a new value on every read.
 */
using VALMEBEX.GameLogic;
using VALMEBEX.GameLogic.Skills;
using System;
using UnityEngine;

[Serializable]
public class ProjectileBaseEffectData : TransformEffectData
{
    /// <summary>
    /// Chooses global or local space for the firework vector. The field below defaults to local.
    /// </summary>
    public enum FireworkTransformTypes
    {
        global,
        local
    }

    /// <summary>
    /// The path a projectile effect takes: Auto is Target with a live target actor, else Position;
    /// Owner flies out and back to its caster; Circular and Fixed go out and return.
    /// </summary>
    public enum ProjectileTypes
    {
        Auto,
        Target,
        Position,
        Owner,
        Circular,
        Fixed
    }
    
    [SerializeField]
    private GameObject _projectileAssetObject;
    
    [SerializeField]
    private ProjectileTypes _projectileType;
    
    [SerializeField]
    private int _stayFrame;
    
    [SerializeField]
    private float _speed = 1f; // 기본값 1

    [SerializeField]
    private float _returnSpeed;

    /// <summary>
    /// This one field backs both IsLogicProjectile and the obsolete PositionManualUpdate, so the
    /// two properties always report the same value.
    /// </summary>
    [SerializeField]
    private bool _positionManualUpdate;
    
    [SerializeField]
    private bool _isTargetingPosition;

    [SerializeField]
    private string _boneName;

    [SerializeField]
    private bool _verticalMove;

    [SerializeField]
    [Range(0f, 1f)]
    private float _targetHeightFactor = 0.5f;

    [SerializeField]
    private float _targetHeightOffset;
    
    [SerializeField]
    private bool _applyHitFrame;

    /// <summary>
    /// The value is stored in the range -1 to 1 and exposed through HitFrame remapped to 0 to 1.
    /// </summary>
    [SerializeField]
    [Range(-1f, 1f)]
    private float _hitFrame;

    [SerializeField]
    private bool _parabolic;

    [SerializeField]
    private float _parabolicAngle;
    
    [SerializeField]
    private bool _customPath;

    [SerializeField]
    private bool _fallOnTheGround;

    [SerializeField]
    private bool _dontEmitWhenHold;

    [SerializeField]
    private bool _isFirework;

    [SerializeField]
    private int _fireworkFrames = 15;

    [SerializeField]
    private Vector3 _fireworkVector = new Vector3(0f, 1.0f, 0f);

    [SerializeField]
    private FireworkTransformTypes _fireworkTransformType = FireworkTransformTypes.local;

    /// <summary>
    /// X and Y default to flat curves at 0 from t=0 to t=1, while Z rises linearly from 0 to 1
    /// (both tangents are 1). Unedited curves therefore give zero X and Y and a Z that goes
    /// straight from 0 to 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve _pathX = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f));

    [SerializeField]
    private AnimationCurve _pathY = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 0f, 0f, 0f));

    [SerializeField]
    private AnimationCurve _pathZ = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

    [SerializeField]
    private bool _pathAmplitudeRange;
 
    /// <summary>
    /// Element 0 is the fixed amplitude or the lower bound of the random range, and element 1 is
    /// the upper bound. PathAmplitude requires at least two elements.
    /// </summary>
    [SerializeField]
    private Vector3[] _pathAmplitude = { Vector3.one, Vector3.one };
    
    [SerializeField]
    private bool _reverse;
    
    [SerializeField]
    private int _abilityDataIndex;
    
    public ProjectileBaseEffectData() : base(EffectTypes.projectile)
    {
    }
    
    public GameObject ProjectileAsset
    {
        get { return _projectileAssetObject; }
    }
    
    public ProjectileTypes ProjectileType
    {
        get { return _projectileType; }
    }
    
    public int StayFrame
    {
        get { return _stayFrame; }
    }
    
    public float ReturnSpeed
    {
        get { return _returnSpeed; }
    }
    
    /// <summary>
    /// Speed is the only value in this class with a public setter, so a runtime change is written
    /// into this data object itself.
    /// </summary>
    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }
    
    public bool IsLogicProjectile
    {
        get { return _positionManualUpdate; }
    }

	[Obsolete("Deprecated")]
    public bool PositionManualUpdate
    {
        get { return _positionManualUpdate; }
    }
    
    public bool IsTargetingPosition
    {
        get { return _isTargetingPosition; }
    }
    
    public String BoneName
    {
        get { return _boneName; }
    }
    
    public bool VerticalMove
    {
        get { return _verticalMove; }
    }
    
    public float TargetHeightFactor
    {
        get { return _targetHeightFactor; }
    }
    
    public float TargetHeightOffset
    {
        get { return _targetHeightOffset; }
    }
    
    public bool ApplyHitFrame
    {
        get { return _applyHitFrame; }
    }
    
    /// <summary>
    /// Maps the stored value linearly from -1..1 onto 0..1: -1 gives 0, 0 gives 0.5 and 1 gives 1.
    /// A value outside the slider range also lands outside 0..1, so 2 gives 1.5.
    /// </summary>
    public float HitFrame
    {
        get { return (_hitFrame + 1f) / 2f; }
    }
    
    public bool Parabolic
    {
        get { return _parabolic; }
    }
    
    public float ParabolicAngle
    {
        get { return _parabolicAngle; }
    }
    
    public bool CustomPath
    {
        get { return _customPath; }
    }
    
    public bool FallOnTheGround
    {
        get { return _fallOnTheGround; }
    }
    
    public bool DontEmitWhenHold
    {
        get { return _dontEmitWhenHold; }
    }
    
    public bool IsFirework
    {
        get { return _isFirework; }
    }
    
    public int FireworkFrames
    {
        get { return _fireworkFrames; }
    }
    
    public Vector3 FireworkVector
    {
        get { return _fireworkVector; }
    }
    
    public FireworkTransformTypes FireworkTransformType
    {
        get { return _fireworkTransformType; }
    }
    
    public AnimationCurve PathX
    {
        get { return _pathX; }
    }
    
    public AnimationCurve PathY
    {
        get { return _pathY; }
    }
    
    public AnimationCurve PathZ
    {
        get { return _pathZ; }
    }
    
    /// <summary>
    /// If the array is null or has fewer than two elements, it is first replaced with two
    /// Vector3.one entries, so reading this getter can change serialized state. With the range flag
    /// on, each axis is drawn separately with Random.Range between element 0 and element 1. For
    /// example, (1,0,2) and (3,0,2) give an x in [1,3], a y of 0 and a z of 2, with a new draw on
    /// each call. With the flag off, element 0 is returned and element 1 is ignored.
    /// </summary>
    public Vector3 PathAmplitude
    {
        get
        {
            if (_pathAmplitude == null || _pathAmplitude.Length < 2)
                _pathAmplitude = new Vector3[] { Vector3.one, Vector3.one };

            if (_pathAmplitudeRange)
                return new Vector3(UnityEngine.Random.Range(_pathAmplitude[0].x, _pathAmplitude[1].x),
                                   UnityEngine.Random.Range(_pathAmplitude[0].y, _pathAmplitude[1].y),
                                   UnityEngine.Random.Range(_pathAmplitude[0].z, _pathAmplitude[1].z));

            return _pathAmplitude[0];
        }
    }

    public bool Reverse
    {
        get { return _reverse; }
    }
    
    public int AbilityDataIndex
    {
        get { return _abilityDataIndex; }
    }
}
