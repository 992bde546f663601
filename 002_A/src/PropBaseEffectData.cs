/*
 * A prop-specific type for TargetCommonEffectData that adds no fields or behaviour of its own.
 */
using System;

[Serializable]
public class PropBaseEffectData : TargetCommonEffectData
{
    public PropBaseEffectData()
    {
    }
}
