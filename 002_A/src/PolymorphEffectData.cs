/*
 * Holds the serialized settings for a polymorph effect: a prefab path, an effect data path and a
 * shadow size. CreateEffectEntry wraps them in a PolymorphEffectEntry for playback.
 */
using System;
using UnityEngine;

[Serializable]
public class PolymorphEffectData : EffectData
{
    [SerializeField]
    private string _prefabPath = string.Empty;
    [SerializeField]
    private string _effectDataPath = string.Empty;
    /// <summary>
    /// Range limits only the inspector slider. A value written into serialized data by other means
    /// is not clamped to 1 to 3.
    /// </summary>
    [SerializeField]
    [Range(1, 3)]
    private int _shadowSize = 2;

    public PolymorphEffectData() : base(EffectTypes.polymorph)
    {
    }
    
    public String PrefabPath
    {
        get { return _prefabPath; }
    }
    
    public String EffectDataPath
    {
        get { return _effectDataPath; }
    }
    
    public int ShadowSize
    {
        get { return _shadowSize; }
    }
    
    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new PolymorphEffectEntry(this, source, target, option);
    }
}
