/*
 * Serializable effect description tagged with the prop effect type; it stores a prop name and
 * builds an ActivatePropEffectEntry bound to itself and the given source, target and option.
 */
using UnityEngine;
using System;
[Serializable]
public class ActivatePropEffectData : EffectData
{
    [SerializeField]
    private string _propName;

    public ActivatePropEffectData()
        : base(EffectTypes.prop)
    { }

    public string PropName
    {
        get { return _propName; }
        set { _propName = value; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new ActivatePropEffectEntry(this, source, target, option);
    }
};
