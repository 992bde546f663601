/*
 * Holds the serialized settings for an effect asset placed on a target: the asset itself, the bone
 * and offset mode to use, and which scaling inputs apply. IsScalable combines the scaling flags
 * with the inherited custom scale. HasNullAsset reports whether the asset is missing. Because it
 * derives from TransformEffectData, this data is never turned into an effect entry.
 */
using VALMEBEX.GameLogic;
using System;
using UnityEngine;

[Serializable]
public class TargetCommonEffectData : TransformEffectData
{
    [SerializeField]
    private GameObject _effectAsset;
    
    [SerializeField]
    private EffectOffsetRelativeType _offsetRelativeType;
    
    [SerializeField]
    private TargetCommonOffsetType _offsetType;

    [SerializeField]
    private EffectTargetType _targetType;
    
    [SerializeField]
    private String _boneName = "root";
    
    [SerializeField]
    private bool _scalableBySkillLevel;

    [SerializeField]
    private bool _scalableByTargetScale;
    
    [SerializeField]
    private bool _scalableByTargetHeight;
    
    [SerializeField]
    private float _targetHeightStandard = 2.5f;

    [SerializeField]
    private bool _scalableByTargetSaucerSize;

    [SerializeField]
    private float _targetSaucerSizeRatio = 0.2f;
    
    public TargetCommonEffectData() : base(EffectTypes.targetCommon)
    {
        // This runs after the base constructors, so Target replaces any default they set for
        // EffectTarget.
        EffectTarget = EffectTargets.Target;
    }
    
    public GameObject EffectAsset
    {
        get { return _effectAsset; }
    }
    
    public EffectOffsetRelativeType OffsetRelativeType
    {
        get { return _offsetRelativeType; }
    }
    
    public TargetCommonOffsetType OffsetType
    {
        get { return _offsetType; }
    }
    
    public EffectTargetType TargetType
    {
        get { return _targetType; }
    }
    
    public bool ScalableBySkillLevel
    {
        get { return _scalableBySkillLevel; }
    }
    
    public bool ScalableByTargetScale
    {
        get { return _scalableByTargetScale; }
    }
    
    public bool ScalableByTargetHeight
    {
        get { return _scalableByTargetHeight; }
    }
    
    public float TargetHeightStandard
    {
        get { return _targetHeightStandard; }
    }
    
    public bool ScalableByTargetSaucerSize
    {
        get { return _scalableByTargetSaucerSize; }
    }
    
    public float TargetSaucerSizeRatio
    {
        get { return _targetSaucerSizeRatio; }
    }
    
    public bool IsScalable
    {
        get
        {
            // True when any scaling flag is on or when the custom scale's Y is not exactly 1. X
            // and Z are not checked, so a custom scale of (2,1,2) with every flag off counts as
            // not scalable. While custom scale is off, CustomScale is (1,1,1), so that term is
            // false.
            return ScalableBySkillLevel || CustomScale.y != 1 || ScalableByTargetScale || ScalableByTargetHeight || ScalableByTargetSaucerSize;
        }
    }
    
    public String BoneName
    {
        get { return _boneName; }
    }
    
    public override bool HasNullAsset()
    {
        // Only the effect asset is checked; the bone name and other settings have no effect on the
        // result.
        return _effectAsset == null;
    }
}
