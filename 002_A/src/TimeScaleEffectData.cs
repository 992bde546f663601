/*
 * Holds the serialized settings for a time scale effect: one float, which is 0 on a new instance
 * because the field has no initializer. CreateEffectEntry passes it to a TimeScaleEffectEntry.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeScaleEffectData : EffectData
{
    [SerializeField]
    private float _timeScale;


    public TimeScaleEffectData() : base(EffectTypes.timeScale)
    {
    }

    public float TimeScale
    {
        get { return _timeScale; }
        set { _timeScale = value; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new TimeScaleEffectEntry(this, source, target, option);
    }
}
