/*
 * Drives the holder's slider while this entry's camera id owns priority. Ease-in moves it to
 * SliderFactor over EaseInFrame, and ease-out moves it back to 0 over EaseOutFrame when Restore is
 * set.
 */
using UnityEngine;

public class CameraSliderEffectEntry : CameraEffectEntry
{
	public CameraSliderEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}

	public override bool CanStart() {
		if (!base.CanStart() || camHolder == null || camHolder.sliderComponent == null) {
			return false;
		}
		
		return true;
	}

	public override void EaseInBegin() {
		base.EaseInBegin();
		
		if (camHolder.priority.CurrentOwner == CameraId) {
			camHolder.sliderComponent.StartSlider(entryId, camED.SliderFactor, camED.EaseInFrame, camED.IgnoreTimeScale);
		}
	}

	public override void EaseOutBegin() {
		base.EaseOutBegin();

		if (camED.Restore && camHolder.priority.CurrentOwner == CameraId) {
			camHolder.sliderComponent.StartSlider(entryId, 0, camED.EaseOutFrame, camED.IgnoreTimeScale);
		}
	}

	public override void Finish() {
		// Stops the slider only if it still belongs to this entry.
		if (camHolder.priority.CurrentOwner == CameraId && camHolder.sliderComponent.entryId == entryId) {
			camHolder.sliderComponent.Stop();
		}
		
		base.Finish();
	}
}
