/*
 * Serializable effect description tagged with the attribute effect type; it stores an attribute
 * name and builds an AttributeEffectEntry bound to itself and the given source, target and option.
 */
using UnityEngine;
using System;
[Serializable]
public class AttributeEffectData : EffectData
{
    [SerializeField]
    private string _attributeName;

    public AttributeEffectData()
        : base(EffectTypes.attrib)
    { }

    public string AttributeName
    {
        get { return _attributeName; }
        set { _attributeName = value; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new AttributeEffectEntry(this, source, target, option);
    }
}
