/*
 * Starts the holder's blur component with this entry's camera data. On finish it stops the blur
 * only while this entry's camera id owns priority and the blur still belongs to this entry.
 */
using UnityEngine;

public class CameraBlurEffectEntry : CameraEffectEntry
{
	public CameraBlurEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}

	public override bool CanStart() {
		if (!base.CanStart() || camHolder == null || camHolder.blurComponent == null) {
			return false;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}

		camHolder.blurComponent.StartBlur(entryId, camED);
		return true;
	}

	public override void Finish() {
		if (camHolder.priority.CurrentOwner == CameraId && camHolder.blurComponent.entryId == entryId) {
			camHolder.blurComponent.Stop();
		}
		
		base.Finish();
	}
}
