/*
 * Effect data for a screen fade, holding a texture and a fade amount that the inspector limits to
 * 0..1 (default 1), both handed to the FadeScreenEffectEntry built by CreateEffectEntry.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FadeScreenEffectData : EffectData
{
    [SerializeField]
    private Texture2D _fadeTexture;
    [Range(0, 1)]
    [SerializeField]
    private float _fadeAmount = 1;

    public FadeScreenEffectData() : base(EffectTypes.fadeScreen) { }

    public Texture2D FadeTexture { get { return _fadeTexture; } }
    public float FadeAmount { get { return _fadeAmount; } }

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new FadeScreenEffectEntry(this, source, target, option);
    }
}
