/*
 * Starts a zoom from the camera data, or a return to the component's default zoom over EaseInFrame
 * when ToDefaultZoom is set. On finish it stops the zoom only while this entry owns both priority
 * and the zoom.
 */
using UnityEngine;
using EffectSystem.Core;
using EffectSystem.CameraSystem;

public class CameraZoomEffectEntry : CameraEffectEntry
{
	public CameraZoomEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}

	public override bool CanStart() {
		if (!base.CanStart() || camHolder == null || camHolder.zoomComponent == null) {
			return false;
		}
		
		return true;
	}

	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		if (camED.ToDefaultZoom) {
			Vector2 defaultZoom = camHolder.zoomComponent.defaultZoom;
			camHolder.zoomComponent.StartDefaultZoom(defaultZoom.x, defaultZoom.y, true, camED.EaseInFrame);
		} else {
			camHolder.zoomComponent.StartZoom(entryId, camED);
        }
		
        // A zero HoldFrame is raised to 1.
        if (HoldFrame == 0) {
            HoldFrame = 1;
        }
		return true;
	}
	
	public override void Finish() {
		if (camHolder.priority.CurrentOwner == CameraId && camHolder.zoomComponent.entryId == entryId) {
			camHolder.zoomComponent.Stop();
		}
		
		base.Finish();
	}
}
