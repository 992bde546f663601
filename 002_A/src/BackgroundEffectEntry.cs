/*
 * Fades the shared background through TempEffect.BackgroundFader during easing. It holds the
 * fader's lock from start to finish, so only one background effect drives it at a time, and an
 * entry that cannot take the lock does not start.
 */
using UnityEngine;

public class BackgroundEffectEntry : EffectEntry
{
	private bool isLocked;
	private BackgroundEffectData backED;

	public BackgroundEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
		isLocked = false;
		backED = ed as BackgroundEffectData;
	}

	protected override EffectData data { get { return backED; } }

	public override bool CanStart() {
		if (!base.CanStart() || backED == null) {
			return false;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		if (TempEffect.BackgroundFader.CanLock()) {
			TempEffect.BackgroundFader.Lock();
			isLocked = true;
			return true;
		} else {
			DebugTools.Log("Background Effect#" + entryId + " Can't start. (locking by another)");
			isLocked = false;
			return false;
		}
	}

	public override void Finish() {
		// Only the entry that took the lock releases it.
		if (isLocked) {
			TempEffect.BackgroundFader.Unlock();
		}
		
		base.Finish();
	}

	public override void Ease(bool isEaseIn, int frames, int totalFrames, float interpolationFactor) {
		// Progress through the ease phase, e.g. frame 5 with factor 0.5 over 10 frames gives 0.55;
		// ease-out passes 0.45 instead, so the fade runs backward.
		float t = (frames + interpolationFactor) / totalFrames;
		EaseFunction.Func func = easingFunc;
		float value = func(isEaseIn ? t : 1f - t, data.EasingCurve);
		TempEffect.BackgroundFader.UpdateMaterial(value, backED.FadeColor, backED.BaseColor);
	}
}
