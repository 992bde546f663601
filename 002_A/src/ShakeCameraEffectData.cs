/*
 * Holds the serialized settings for a camera shake effect: a shake amount per axis and a focus
 * flag. CreateEffectEntry passes them to a ShakeCameraEffectEntry.
 */
using System;
using UnityEngine;

[Serializable]
public class ShakeCameraEffectData : EffectData
{
    [SerializeField]
    private bool _dontKeepCameraFocus;
    
    [SerializeField]
    private Vector3 _shakingAmount = Vector3.one;
    
    public ShakeCameraEffectData() : base(EffectTypes.shakeCamera)
    {
    }
    
    public Vector3 ShakingAmount
    {
        get { return _shakingAmount; }
    }
    
    public bool KeepCameraFocus
    {
        // Inverts the stored flag, so the default false field means the camera focus is kept.
        get { return !_dontKeepCameraFocus; }
    }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new ShakeCameraEffectEntry(this, source, target, option);
    }
}
