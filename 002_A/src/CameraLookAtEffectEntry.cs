/*
 * Points the camera at a target through the look-at component. For the positionLayer and boneName
 * target types it first needs the source or target actor's object, as picked by EffectTarget, and
 * fails without it. positionLayer then looks at the holder's positionLayer, and any other type
 * asks the data to resolve a transform from that object and the main camera holder.
 */
using UnityEngine;

public class CameraLookAtEffectEntry : CameraEffectEntry
{
	public CameraLookAtEffectEntry(EffectData ed, EffectSource src, EffectTarget tar, EffectOption opt)
		: base(ed, src, tar, opt)
	{
	}

	public override bool CanStart() {
		if (!base.CanStart() || camHolder == null || camHolder.lookAtComponent == null) {
			return false;
		}
		
		return true;
	}
	
	public override bool OnStart() {
		if (!base.OnStart()) {
			return false;
		}
		
		GameObject go = null;
		if (camED.CameraTargetType == CameraEffectData.CameraTargetTypes.positionLayer
			|| camED.CameraTargetType == CameraEffectData.CameraTargetTypes.boneName) {
			if (camED.EffectTarget == EffectTargets.Target) {
				if (target != null && target.actor != null) {
					go = target.actor.gameObject;
				}
			}
			if (camED.EffectTarget == EffectTargets.Source) {
				if (source != null && source.actor != null) {
					go = source.actor.gameObject;
				}
			}
			if (go == null) {
				DebugTools.Log("No camera target object");
				return false;
			}
		}

		Transform targetTr;
		if (camED.CameraTargetType == CameraEffectData.CameraTargetTypes.positionLayer) {
			targetTr = camHolder.positionLayer;
		} else {
			targetTr = camED.GetTarget(go, cameraController.MainCameraHolder.gameObject);
		}
		
		camHolder.lookAtComponent.StartLookAt(entryId, targetTr, camED);
		return true;
	}
}
