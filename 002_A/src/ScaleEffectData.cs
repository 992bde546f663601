/*
 * Holds the serialized settings for a scale effect: a scale vector, a flag for applying it to a
 * target bone, and the bone name. CreateEffectEntry wraps them in a ScaleEffectEntry.
 */
using System;
using UnityEngine;

[Serializable]
public class ScaleEffectData : EffectData
{
    [SerializeField]
    private bool _applyTargetBone;

    [SerializeField]
    private Vector3 _scaleSize = Vector3.one;
    
    /// <summary>
    /// Defaults to the literal "none" rather than an empty string. Bone use is switched separately
    /// by ApplyTargetBone, so this name alone does not turn it on.
    /// </summary>
    [SerializeField]
    private string _boneName = "none";
    
    
    public ScaleEffectData() : base(EffectTypes.scale)
    {
    }
    
    public Vector3 ScaleSize
    {
        get { return _scaleSize; }
        set { _scaleSize = value; }
    }
    
    public bool ApplyTargetBone
    {
        get { return _applyTargetBone; }
    }
    
    public String BoneName
    {
        get { return _boneName; }
    }
    
    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new ScaleEffectEntry(this, source, target, option);
    }
}
