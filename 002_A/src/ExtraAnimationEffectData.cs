/*
 * Effect data naming an extra animation to play, with a flag, true by default, for waiting on the
 * current animation; CreateEffectEntry wraps it in an ExtraAnimationEffectEntry.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ExtraAnimationEffectData : EffectData
{
    [SerializeField]
    private string _extraAnimationName;
    [SerializeField]
	private bool _waitForCurrentAnimation = true;

    public ExtraAnimationEffectData() : base(EffectTypes.extraAnimation) { }

    public string ExtraAnimationName
    {
        get { return _extraAnimationName; }
        set { _extraAnimationName = value; }
    }

	public bool WaitForCurrentAnimation
	{
		get { return _waitForCurrentAnimation; }
	}

    public override EffectEntry CreateEffectEntry(EffectSource source, EffectTarget target, EffectOption option)
    {
        return new ExtraAnimationEffectEntry(this, source, target, option);
    }
}
