/*
 * Holds the serialized settings for an effect that works on a named object, either through an
 * Animator or through particles. CreateEffectEntry combines these settings with a source, target
 * and option into an ObjectAnimationEffectEntry, and that entry is what plays. The constructor
 * tags the data with the objectAnimation effect type and sets DontInitAnimationCancel.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectAnimationEffectData : EffectData
{
    /// <summary>
    /// Selects which of the two kinds the entry acts on. A new instance starts at Animator, the 0
    /// member.
    /// </summary>
    public enum Actions
    {
        Animator,
        Particles
    }

    [SerializeField]
    private Actions _action;
    
    [SerializeField]
    private string _objectName = string.Empty;
    [SerializeField]
    private string _animationName = string.Empty;
    
    [SerializeField]
    private bool _turnOnParticles = true;
    
    
    public ObjectAnimationEffectData() : base(EffectTypes.objectAnimation)
    {
        // This runs after the base constructor, so the value set here replaces any default the
        // base gave.
        DontInitAnimationCancel = true;
    }
    
    public Actions Action
    {
        get { return _action; }
    }
    
    public String ObjectName
    {
        get { return _objectName; }
    }
    
    public String AnimationName
    {
        get { return _animationName; }
    }
    
    public bool TurnOnParticles
    {
        get { return _turnOnParticles; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new ObjectAnimationEffectEntry(this, source, target, option);
    }
}
